/*
 * Builds a POST to stories/read_script for one story, sending storyId as the integer parameter
 * story_id.
 */
namespace Lorderix.API.Stories
{
    public sealed class ReadScriptRequest : ServerRequest
    {
        public ReadScriptRequest( int storyId )
        {
            this.RequestParameter.Set( "story_id", storyId );
        }

        public override string RequestPath
        {
            get { return "stories/read_script"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
