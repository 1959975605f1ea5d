/*
 * Describes a parameterless debug GET to debug/lists/skip. The constructor adds nothing, so only
 * the path and method define the call.
 */
namespace Lorderix.API.Debug
{
    public sealed class SkipRequest : ServerRequest
    {
        public SkipRequest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "debug/lists/skip";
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
