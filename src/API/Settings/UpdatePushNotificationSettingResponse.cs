/*
 * Response to updating push notification settings; AfterInitialize reads nothing from the payload.
 */
using System.Collections.Generic;
using Lorderix;

namespace Lorderix.API.Settings
{
	public class UpdatePushNotificationSettingResponse : ServerResponse
	{
		public UpdatePushNotificationSettingResponse ()
		{
		}
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}
	}
}
