/*
 * Copies four strings from the tutorial story response: the story JSON, the title, the subtitle
 * and the writer name.
 */
using System.Collections.Generic;

namespace Lorderix.API.Tutorials
{
    public sealed class GetLoveStoryResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string Story = "story_json";
            public const string StoryTitle = "story_title";
            public const string StorySubTitle = "story_sub_title";
            public const string WriterName = "writer_name";
        }

        public GetLoveStoryResponse() : base() { }

        /// <summary>
        /// Unlike ReadScriptResponse, the script stays as the raw JSON string read from the
        /// "story_json" key and is not parsed here.
        /// </summary>
        public string ScriptJson { get; private set; }
        public string StoryTitle { get; private set; }
        public string StorySubTitle { get; private set; }
        public string WriterName { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            this.ScriptJson = dictionary.GetValue<string>(ValueKey.Story);
            this.StoryTitle = dictionary.GetValue<string>(ValueKey.StoryTitle);
            this.StorySubTitle = dictionary.GetValue<string>(ValueKey.StorySubTitle);
            this.WriterName = dictionary.GetValue<string>(ValueKey.WriterName);
        }
    }
}
