/*
 * Builds a GET to stories/get_chapters that sends the StoryType as its underlying integer under
 * type_id, along with period_type_id.
 */
namespace Lorderix.API.Stories
{
    public sealed class GetChaptersRequest : ServerRequest
    {
        public GetChaptersRequest( StoryType storyType, int periodTypeId )
        {
            this.RequestParameter.Set( "type_id", ( int )storyType );
            this.RequestParameter.Set( "period_type_id", periodTypeId );
        }

        public override string RequestPath
        {
            get { return "stories/get_chapters"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
