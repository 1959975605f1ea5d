/*
 * Describes a parameterless debug GET to debug/lists/reset. The constructor adds nothing, so only
 * the path and method define the call.
 */
namespace Lorderix.API.Debug
{
    public sealed class ResetRequest : ServerRequest
    {
        public ResetRequest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "debug/lists/reset";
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
