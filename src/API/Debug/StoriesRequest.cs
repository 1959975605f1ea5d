/*
 * Describes a parameterless debug GET to /debug/stories/. The returned path keeps its leading and
 * trailing slash as written.
 */
namespace Lorderix.API.Debug
{
    public sealed class StoriesRequest : ServerRequest
    {
        public StoriesRequest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "/debug/stories/";
            }
        }

        public override MethodType MethodType
        {
            get
            {
                return MethodType.GET;
            }
        }
    }
}
