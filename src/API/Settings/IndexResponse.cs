/*
 * Reads the settings index screen data: the take-over code, whether a password exists, the search
 * ID, length limits for nickname and take-over password, several notification toggles and whether
 * a social take-over setting exists. AfterInitialize copies each value from its key into a
 * read-only property, with no presence checks, defaults or side effects beyond this object.
 */
using System.Collections.Generic;
using Lorderix;

namespace Lorderix.API.Settings
{
	public sealed class IndexResponse : ServerResponse
	{
		#region Value Keys
		/// <summary>
		/// Key names for the settings index payload; each string must match the server key exactly.
		/// </summary>
		private static class ValueKey
		{
			public const string TakeOverCode = "take_over_code";
			public const string PasswordExist = "password_exist";
			public const string SearchId = "search_id";
			public const string MaxNicknameLength = "max_nickname_length";
			public const string MaxTakeOverPasswordLength = "max_take_over_password_length";
			public const string MinTakeOverPasswordLength = "min_take_over_password_length";
			public const string EnableMissionHelpPushNotification = "enable_mission_help_push_notification";
			public const string EnableTalkNotification = "enable_talk_notification";
			public const string EnableLargeMissionHelpNotification = "enable_large_mission_help_notification";
			public const string EnableEmergencyMissionHelpNotification = "enable_emergency_mission_help_notification";
			public const string SocialTakeOverSettingExists = "social_take_over_setting_exists";
		}
		#endregion
		
		public IndexResponse ()
		{
		}

        /// <summary>
        /// Settable only inside this class, so these values come solely from the parsed dictionary.
        /// </summary>
        public string TakeOverCode { get; private set; }
        public bool PasswordExist { get; private set; }
		public string SearchId { get; private set; }
		public int MaxNicknameLength { get; private set; }
		public int MaxTakeOverPasswordLength { get; private set; }
		public int MinTakeOverPasswordLength { get; private set; }
        public bool EnableTalkNotification { get; private set; }
		public bool EnableLargeMissionHelpNotification { get; private set; }
		public bool EnableEmergencyMissionHelpNotification { get; private set; }
		public bool SocialTakeOverSettingExists { get; private set; }

		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			TakeOverCode = dictionary.GetValue<string>(ValueKey.TakeOverCode);
			PasswordExist = dictionary.GetValue<bool>(ValueKey.PasswordExist);
			SearchId = dictionary.GetValue<string>(ValueKey.SearchId);
			// These limits come from the server rather than from client constants, so changing
			// them needs no client update.
			MaxNicknameLength = dictionary.GetValue<int>(ValueKey.MaxNicknameLength);
			MaxTakeOverPasswordLength = dictionary.GetValue<int>(ValueKey.MaxTakeOverPasswordLength);
			MinTakeOverPasswordLength = dictionary.GetValue<int>(ValueKey.MinTakeOverPasswordLength);
			EnableTalkNotification = dictionary.GetValue<bool>(ValueKey.EnableTalkNotification);
			EnableLargeMissionHelpNotification = dictionary.GetValue<bool>(ValueKey.EnableLargeMissionHelpNotification);
			EnableEmergencyMissionHelpNotification = dictionary.GetValue<bool>(ValueKey.EnableEmergencyMissionHelpNotification);
			SocialTakeOverSettingExists = dictionary.GetValue<bool>(ValueKey.SocialTakeOverSettingExists);
		}
	}
}
