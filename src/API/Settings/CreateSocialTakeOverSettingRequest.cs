/*
 * Builds a POST to settings/create_social_take_over_setting that sends the platform type from
 * GamePlatform.GetGameCenterType, cast to int, together with the given global_id.
 */
namespace Lorderix.API.Settings
{
    public sealed class CreateSocialTakeOverSettingRequest : ServerRequest
    {
        public CreateSocialTakeOverSettingRequest( string globalId )
        {
            this.RequestParameter.Set( "game_platform_type_id", ( int )GamePlatform.GetGameCenterType() );
            this.RequestParameter.Set( "global_id", globalId );
        }

        public override string RequestPath
        {
            get { return "settings/create_social_take_over_setting"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
