/*
 * Reads the initial settings the client needs at startup: the asset list to preload, the variant
 * level and the asset bundle base URL, exposed as properties. Most other values are written
 * directly into shared state instead: ServerConsts statics, the AssetManager raw asset URL,
 * Unity's Caching expiration delay and the AccountService secret key. Optional keys such as
 * notification texts, the unique key and the timeout are applied only when present, so earlier
 * values survive a response that omits them. Because of these side effects, parsing this response
 * reconfigures the whole client, and later code reading ServerConsts sees the new values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameKit;
using Lorderix;

namespace Lorderix.API.Settings
{
	public sealed class GetInitialSettingsResponse : ServerResponse
	{
		#region Value Keys
		/// <summary>
		/// Key names for the initial settings payload; these strings must match the server exactly,
		/// including their spelling.
		/// </summary>
		private static class ValueKey
		{
			public static readonly string InitialLoadAssets = "initial_load_assets";
			public static readonly string Variant = "variant";
			public static readonly string AssetBundleBaseURL = "asset_bundle_base_url";
			public static readonly string AssetBundleVersion = "asset_bundle_version";
			public static readonly string WebResourceBaseURL = "web_resource_base_url";
			public static readonly string WebVoiceResourceBaseURL = "web_voice_resource_base_url";		
			public static readonly string HealMinutesPerBp = "heal_minutes_per_bp";
			public static readonly string HealMinutesPerSt = "heal_minutes_per_st";
			public static readonly string AssetBundleExpirationDelay = "asset_budlle_expiration_delay";
			public const string StRecoverNotificationMessage = "st_recover_notification_message";
			public const string StRecoverNotificationTitle = "st_recover_notification_title";
			public const string BpRecoverNotificationMessage = "bp_recover_notification_message";
			public const string BpRecoverNotificationTitle = "bp_recover_notification_title";
			public const string PvpPtRecoverNotificationMessage = "pvp_pt_recover_notification_message";
			public const string PvpPtRecoverNotificationTitle = "pvp_pt_recover_notification_title";
			public static readonly string UniqueKey = "unique_key";
			public const string ApplicationTimeoutIntervalDefault = "application_timeout_interval_default";
			public const string MaxBpCount = "max_bp_count";
			public const string RequireCardCountToBeSpecial = "require_card_count_to_be_special";
		}
		#endregion
		
		
		public GetInitialSettingsResponse ()
		{
		}
		
		public List<Lorderix.UnityAsset> InitialLoadAssets { get; private set; }
		public int VariantLevel { get; private set; }
		public string AssetBundleBaseURL { get; private set; }
		
		protected override void AfterInitialize (Dictionary<string, object> dictionary)
		{
			InitialLoadAssets = Entity.ConvertToList<Lorderix.UnityAsset>(dictionary.GetValue(ValueKey.InitialLoadAssets));
			// The variant level is the position of the returned variant string within
			// Consts.Variants, so the order of that collection defines the level numbers.
			VariantLevel = Consts.Variants.IndexOf(dictionary.GetValue<string>(ValueKey.Variant));
			AssetBundleBaseURL = dictionary.GetValue<string>(ValueKey.AssetBundleBaseURL);
			// Both resource base URLs go straight into shared singletons rather than onto this
			// response object.
			ServerConsts.WebResourceBaseURL = dictionary.GetValue<string>(ValueKey.WebResourceBaseURL);
			AssetManager.SharedInstance.RawAssetBaseUrl = dictionary.GetValue<string>(ValueKey.WebVoiceResourceBaseURL);
			
			// The server sends whole minutes; e.g. 6 becomes a six-minute interval between heals.
			ServerConsts.HealBpInterval = TimeSpan.FromMinutes(dictionary.GetValue<int>(ValueKey.HealMinutesPerBp));
			ServerConsts.HealStInterval = TimeSpan.FromMinutes(dictionary.GetValue<int>(ValueKey.HealMinutesPerSt));
			
			var expirationDelay = dictionary.GetValue<int>(ValueKey.AssetBundleExpirationDelay);
			// Only a positive delay replaces Unity's cache expiration delay, so zero or a missing
			// key keeps the current setting.
			if ( expirationDelay > 0)
				Caching.expirationDelay = expirationDelay;
			
            // The secret key on AccountService is replaced only when "unique_key" is present;
            // otherwise the stored key is kept.
            if(dictionary.ContainsKey(ValueKey.UniqueKey))
            {
                string uniqueKey = dictionary.GetValue<string>(ValueKey.UniqueKey);
                AccountService.SharedInstance.SecretKey = uniqueKey;
            }

            // Each recovery notification title and message is overwritten only when its own key is
            // present, so the six texts can be updated independently.
            if (dictionary.ContainsKey(ValueKey.BpRecoverNotificationMessage))
            {
                ServerConsts.BpRecoverNotificationMessage = dictionary.GetValue<string>(ValueKey.BpRecoverNotificationMessage);
            }

            if (dictionary.ContainsKey(ValueKey.BpRecoverNotificationTitle))
            {
                ServerConsts.BpRecoverNotificationTitle = dictionary.GetValue<string>(ValueKey.BpRecoverNotificationTitle);
            }

            if (dictionary.ContainsKey(ValueKey.StRecoverNotificationMessage))
            {
                ServerConsts.StRecoverNotificationMessage = dictionary.GetValue<string>(ValueKey.StRecoverNotificationMessage);
            }

            if (dictionary.ContainsKey(ValueKey.StRecoverNotificationTitle))
            {
                ServerConsts.StRecoverNotificationTitle = dictionary.GetValue<string>(ValueKey.StRecoverNotificationTitle);
            }

            if (dictionary.ContainsKey(ValueKey.PvpPtRecoverNotificationMessage))
            {
                ServerConsts.PvpPtRecoverNotificationMessage = dictionary.GetValue<string>(ValueKey.PvpPtRecoverNotificationMessage);
            }

            if (dictionary.ContainsKey(ValueKey.PvpPtRecoverNotificationTitle))
            {
                ServerConsts.PvpPtRecoverNotificationTitle = dictionary.GetValue<string>(ValueKey.PvpPtRecoverNotificationTitle);
            }

            if (dictionary.ContainsKey(ValueKey.ApplicationTimeoutIntervalDefault))
            {
                // The default timeout arrives in seconds, e.g. 30 becomes a 30-second TimeSpan.
                ServerConsts.ApplicationTimeoutIntervalDefault = TimeSpan.FromSeconds(dictionary.GetValue<int>(ValueKey.ApplicationTimeoutIntervalDefault));
            }
            
            // The asset bundle version is read as a long and always assigned, present or not.
            ServerConsts.AssetBundleVersion = dictionary.GetValue<long>(ValueKey.AssetBundleVersion);
			
			// The current values are passed as fallbacks for the BP cap and the special-card
			// requirement.
			ServerConsts.MaxBpCount = dictionary.GetValue<int>(ValueKey.MaxBpCount, ServerConsts.MaxBpCount);
			ServerConsts.RequireCardCountToBeSpecial = dictionary.GetValue<int>(ValueKey.RequireCardCountToBeSpecial, ServerConsts.RequireCardCountToBeSpecial);
		}
	}
}
