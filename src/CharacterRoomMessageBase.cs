/*
 * Holds one character room message: character id, type id, love rank, a general and a detailed
 * time range type id, the text, a voice asset code and a nested time motion map. Initialize copies
 * each value from its dictionary key in declaration order, then calls AfterInitialize for subclass
 * fields.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class CharacterRoomMessageBase : Entity
	{
		public CharacterRoomMessageBase ()
		{
		}

		public int Id { get; private set; }
		public int CharacterId { get; private set; }
		public int TypeId { get; private set; }
		public int LoveRank { get; private set; }
		public int TimeRangeTypeId { get; private set; }
		/// <summary>
		/// Two separate time range ids are kept, and this class does not relate one to the other.
		/// </summary>
		public int DetailedTimeRangeTypeId { get; private set; }
		public string Text { get; private set; }
        /// <summary>
        /// Stored as a code string, and no asset is fetched here, unlike the image built in the
        /// character group record.
        /// </summary>
        public string VoiceAssetCode
        {
            get;
            private set;
        }
        /// <summary>
        /// Nested dictionary whose entries are not checked here.
        /// </summary>
        public Dictionary<string, object> TimeMotionMapBase
        {
            get;
            private set;
        }
        public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int> (ValueKey.Id);
			CharacterId = dictionary.GetValue<int> (ValueKey.CharacterId);
			TypeId = dictionary.GetValue<int> (ValueKey.TypeId);
			LoveRank = dictionary.GetValue<int> (ValueKey.LoveRank);
			TimeRangeTypeId = dictionary.GetValue<int> (ValueKey.TimeRangeTypeId);
			DetailedTimeRangeTypeId = dictionary.GetValue<int> (ValueKey.DetailedTimeRangeTypeId);
			Text = dictionary.GetValue<string> (ValueKey.Text);
			VoiceAssetCode = dictionary.GetValue<string> (ValueKey.VoiceAssetCode);
			TimeMotionMapBase = dictionary.GetValue<Dictionary<string, object>> (ValueKey.TimeMotionMap);
			CreatedAt = dictionary.GetValue<DateTime> (ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime> (ValueKey.UpdatedAt);
			// Last, so overrides see every field above.
			AfterInitialize (dictionary);
		}

		protected virtual void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string Id = "id";
			public const string CharacterId = "character_id";
			public const string TypeId = "type_id";
			public const string LoveRank = "love_rank";
			public const string TimeRangeTypeId = "time_range_type_id";
			public const string DetailedTimeRangeTypeId = "detailed_time_range_type_id";
			public const string Text = "text";
			public const string VoiceAssetCode = "voice_asset_code";
			public const string TimeMotionMap = "time_motion_map";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
