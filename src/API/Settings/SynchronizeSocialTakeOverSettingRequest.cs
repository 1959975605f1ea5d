/*
 * Builds a POST to settings/synchronize_social_take_over_setting that carries the platform type as
 * an integer and the given global_id, the same pair the create request sends.
 */
namespace Lorderix.API.Settings
{
    public sealed class SynchronizeSocialTakeOverSettingRequest : ServerRequest
    {
        public SynchronizeSocialTakeOverSettingRequest( string globalId )
        {
            this.RequestParameter.Set( "game_platform_type_id", ( int )GamePlatform.GetGameCenterType() );
            this.RequestParameter.Set( "global_id", globalId );
        }

        public override string RequestPath
        {
            get { return "settings/synchronize_social_take_over_setting"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
