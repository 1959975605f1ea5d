/*
 * Builds a GET to stories/get_period_types that sends the StoryType's integer value under the key
 * type_id.
 */
namespace Lorderix.API.Stories
{
    public sealed class GetPeriodTypesRequest : ServerRequest
    {
        public GetPeriodTypesRequest( StoryType storyType )
        {
            this.RequestParameter.Set( "type_id", ( int )storyType );
        }

        public override string RequestPath
        {
            get { return "stories/get_period_types"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
