/*
 * Reads top-level story data: a status count map for each category, plus the item and user item
 * tied to unlocking sub-stories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix.StoryIndices;

namespace Lorderix.API.Stories
{
    public sealed class TopResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string StatusCountMap = "status_count_map";
            public const string UnlockSubStoryItem = "unlock_sub_story_item";
            public const string UnlockSubStoryUserItem = "unlock_sub_story_user_item";
        }

        public TopResponse() : base() { }

        public Dictionary<TopCategory, StatusCountMap> StoryTypesStatusCountMap { get; private set; }
        public Item UnlockSubStoryItem { get; private set; }
        public UserItem UnlockSubStoryUserItem { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            var statusCountMaps = dictionary.GetValue<Dictionary<string, object>>(ValueKey.StatusCountMap);
            // Each key is a numeric string converted to int and cast to TopCategory, so "2"
            // becomes (TopCategory)2. A non-numeric key makes Convert.ToInt32 throw, and keys such
            // as "1" and "01" that convert to the same value make ToDictionary throw on the
            // duplicate.
            this.StoryTypesStatusCountMap = statusCountMaps.ToDictionary(a => (TopCategory)Convert.ToInt32(a.Key), a => new StatusCountMap((Dictionary<string, object>)a.Value));
            this.UnlockSubStoryItem = Entity.ConvertTo<Item>(dictionary.GetValue(ValueKey.UnlockSubStoryItem));
            this.UnlockSubStoryUserItem = Entity.ConvertTo<UserItem>(dictionary.GetValue(ValueKey.UnlockSubStoryUserItem));
        }
    }
}
