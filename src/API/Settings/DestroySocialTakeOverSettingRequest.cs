/*
 * Builds a POST to settings/destroy_social_take_over_setting that identifies the platform alone,
 * sending GamePlatform.GetGameCenterType cast to int as game_platform_type_id.
 */
namespace Lorderix.API.Settings
{
    public sealed class DestroySocialTakeOverSettingRequest : ServerRequest
    {
        public DestroySocialTakeOverSettingRequest()
        {
            this.RequestParameter.Set( "game_platform_type_id", ( int )GamePlatform.GetGameCenterType() );
        }

        public override string RequestPath
        {
            get { return "settings/destroy_social_take_over_setting"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
