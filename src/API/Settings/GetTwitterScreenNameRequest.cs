/*
 * Builds a GET to settings/get_twitter_screen_name and adds no parameters of its own in the
 * constructor.
 */
namespace Lorderix.API.Settings
{
    public sealed class GetTwitterScreenNameRequest : ServerRequest
    {
        public GetTwitterScreenNameRequest( )
        {
        }

        public override string RequestPath
        {
            get { return "settings/get_twitter_screen_name"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
