/*
 * Builds a GET to /tutorials/reset with no parameters added in the constructor.
 */
namespace Lorderix.API.Tutorials
{
    public sealed class TutorialResetRequest : ServerRequest
    {
        public TutorialResetRequest()
        {
        }

        public override string RequestPath
        {
            get { return "/tutorials/reset"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
