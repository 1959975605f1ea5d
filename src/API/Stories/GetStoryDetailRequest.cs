/*
 * Builds a GET to stories/get_story_detail for one story, sending its id as the integer parameter
 * story_id.
 */
namespace Lorderix.API.Stories
{
    public sealed class GetStoryDetailRequest : ServerRequest
    {
        public GetStoryDetailRequest( int storyId )
        {
            this.RequestParameter.Set( "story_id", storyId );
        }

        public override string RequestPath
        {
            get { return "stories/get_story_detail"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
