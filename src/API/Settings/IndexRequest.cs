/*
 * Builds a GET to settings/ that sends the current platform type, taken from
 * GamePlatform.GetGameCenterType as an integer.
 */
namespace Lorderix.API.Settings
{
    public sealed class IndexRequest : ServerRequest
    {
        public IndexRequest()
        {
            this.RequestParameter.Set( "game_platform_type_id", ( int )GamePlatform.GetGameCenterType() );
        }

        public override string RequestPath
        {
            get { return "settings/"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
