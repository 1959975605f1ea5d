/*
 * Builds a GET to stories/top with no parameters added by this class.
 */
namespace Lorderix.API.Stories
{
    public sealed class TopRequest : ServerRequest
    {
        public TopRequest()
        {
        }

        public override string RequestPath
        {
            get { return "stories/top"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
