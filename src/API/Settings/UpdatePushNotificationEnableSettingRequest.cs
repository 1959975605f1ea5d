/*
 * Builds a POST that turns one push-notification switch, named by one of the ValueKey constants,
 * on or off.
 */
using UnityEngine;

namespace Lorderix.API.Settings
{
    public sealed class UpdatePushNotificationEnableSettingRequest : ServerRequest
    {
		public static class ValueKey
		{
			public const string EnableTalkNotification = "enable_talk_notification";
			public const string EnableLargeMissionHelpNotification = "enable_large_mission_help_notification";
			public const string EnableEmergencyMissionHelpNotification = "enable_emergency_mission_help_notification";
		}

		public UpdatePushNotificationEnableSettingRequest( string valueKey, bool value )
		{
			// Passing the bool as a string skips Set's bool encoding, so the server receives
			// "True" or "False" rather than "1" or null.
			this.RequestParameter.Set( valueKey, value.ToString() );
		}

        public override string RequestPath
        {
            get { return "/settings/update_push_notification_enable_setting"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
