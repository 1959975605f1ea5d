/*
 * Holds one dress for a character room: character id, display name, group type id, dress type
 * string, locked flag, a line of text with its voice asset code, a nested motion map, a publish
 * time and unlock text. Initialize reads each value from the key in ValueKey, in declaration
 * order. It ends by calling AfterInitialize.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class CharacterRoomsDressBase : Entity
	{
		public CharacterRoomsDressBase ()
		{
		}

		public int Id { get; private set; }
		/// <summary>
		/// CharacterId ties the dress to one character, a field the background record does not
		/// have.
		/// </summary>
		public int CharacterId { get; private set; }
		public string DisplayName { get; private set; }
		public int GroupTypeId { get; private set; }
		/// <summary>
		/// DressType is a string, while GroupTypeId is an int id.
		/// </summary>
		public string DressType { get; private set; }
		public bool Locked { get; private set; }
		public string Text { get; private set; }
        public string VoiceAssetCode
        {
            get;
            private set;
        }
        /// <summary>
        /// Nested motion dictionary whose entries are not read here.
        /// </summary>
        public Dictionary<string, object> MotionMapBase
        {
            get;
            private set;
        }
        public DateTime PublishedAt { get; private set; }
		public string UnlockConditionText { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int> (ValueKey.Id);
			CharacterId = dictionary.GetValue<int> (ValueKey.CharacterId);
			DisplayName = dictionary.GetValue<string> (ValueKey.DisplayName);
			GroupTypeId = dictionary.GetValue<int> (ValueKey.GroupTypeId);
			DressType = dictionary.GetValue<string> (ValueKey.DressType);
			// Locked is stored as given, and nothing here compares PublishedAt with the current
			// time.
			Locked = dictionary.GetValue<bool> (ValueKey.Locked);
			Text = dictionary.GetValue<string> (ValueKey.Text);
			VoiceAssetCode = dictionary.GetValue<string> (ValueKey.VoiceAssetCode);
			MotionMapBase = dictionary.GetValue<Dictionary<string, object>> (ValueKey.MotionMap);
			PublishedAt = dictionary.GetValue<DateTime> (ValueKey.PublishedAt);
			UnlockConditionText = dictionary.GetValue<string> (ValueKey.UnlockConditionText);
			CreatedAt = dictionary.GetValue<DateTime> (ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime> (ValueKey.UpdatedAt);
			// Runs after all fields, so overrides see them set.
			AfterInitialize (dictionary);
		}

		protected virtual void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// Protected so subclasses reuse these key strings.
		/// </summary>
		protected static class ValueKey
		{
			public const string Id = "id";
			public const string CharacterId = "character_id";
			public const string DisplayName = "display_name";
			public const string GroupTypeId = "group_type_id";
			public const string DressType = "dress_type";
			public const string Locked = "locked";
			public const string Text = "text";
			public const string VoiceAssetCode = "voice_asset_code";
			public const string MotionMap = "motion_map";
			public const string PublishedAt = "published_at";
			public const string UnlockConditionText = "unlock_condition_text";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
