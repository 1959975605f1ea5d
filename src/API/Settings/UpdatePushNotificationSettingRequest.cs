/*
 * Builds a POST to /settings/update_push_notification_setting that registers one kind of push
 * token, chosen by which constructor is used.
 */
using UnityEngine;


namespace Lorderix.API.Settings
{
    public sealed class UpdatePushNotificationSettingRequest : ServerRequest
    {
        public UpdatePushNotificationSettingRequest( byte[] deviceToken )
        {
            // The token bytes are turned into a string by GameKit.TextUtil.HexStr and sent as
            // device_token; the string constructor below sends registration_id instead, so each
            // request carries one of the two keys.
            var hexToken = GameKit.TextUtil.HexStr( deviceToken );
            this.RequestParameter.Set( "device_token", hexToken );
        }

        public UpdatePushNotificationSettingRequest( string registrationID )
        {
            this.RequestParameter.Set( "registration_id", registrationID );
        }

        public override string RequestPath
        {
            get
            {
                return "/settings/update_push_notification_setting";
            }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
