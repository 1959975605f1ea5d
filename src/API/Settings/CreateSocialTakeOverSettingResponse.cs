/*
 * Reads the single flag returned when a social take-over setting is created, telling whether a
 * setting that can be synchronized already exists.
 */
using System.Collections.Generic;
using Lorderix;

namespace Lorderix.API.Settings
{
	public class CreateSocialTakeOverSettingResponse : ServerResponse
	{
		#region Value Keys
		private static class ValueKey
		{
			public const string SynchronizableSettingExists = "synchronizable_setting_exists";
		}
		#endregion
		
		public CreateSocialTakeOverSettingResponse ()
		{
		}
		
		public bool SynchronizableSettingExists { get; private set; } 
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			// The flag is read with GetValue<bool> whether or not the key is present.
			SynchronizableSettingExists = dictionary.GetValue<bool>(ValueKey.SynchronizableSettingExists);
		}
	}
}
