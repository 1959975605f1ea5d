/*
 * Builds a POST to twitter/start_authorization; the constructor sets no parameters of its own.
 */
namespace Lorderix.API.Twitter
{
    public sealed class StartAuthorizationRequest : ServerRequest
    {
        public StartAuthorizationRequest()
        {
        }

        public override string RequestPath
        {
            get { return "twitter/start_authorization"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
