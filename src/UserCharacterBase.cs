/*
 * Holds one user's per-character record, filled from a dictionary. Initialize reads nine values
 * under the keys in ValueKey, including three DateTime fields, then calls the empty virtual
 * AfterInitialize so a subclass can extend the parsing once all properties are set. Setters are
 * private, so the values change only when Initialize is called again.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserCharacterBase : Entity
	{
		public string UserId { get; private set; }
		public int CharacterId { get; private set; }
		public int LoveLevelUppedCount { get; private set; }
		public int LovePt { get; private set; }
		public DateTime LastRoomAt { get; private set; }
		public int DressId { get; private set; }
		public int MiniDressId { get; private set; }
		public DateTime UpdatedAt { get; private set; }
		public DateTime CreatedAt { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			CharacterId = dictionary.GetValue<int>(ValueKey.CharacterId);
			LoveLevelUppedCount = dictionary.GetValue<int>(ValueKey.LoveLevelUppedCount);
			LovePt = dictionary.GetValue<int>(ValueKey.LovePt);
			LastRoomAt = dictionary.GetValue<DateTime>(ValueKey.LastRoomAt);
			DressId = dictionary.GetValue<int>(ValueKey.DressId);
			MiniDressId = dictionary.GetValue<int>(ValueKey.MiniDressId);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);

			// Called last, so an override sees LastRoomAt, DressId, MiniDressId and the other
			// properties already assigned.
			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// The key strings are the snake_case forms of the property names and must match the
		/// incoming dictionary exactly.
		/// </summary>
		protected static class ValueKey
		{
			public const string UserId = "user_id";
			public const string CharacterId = "character_id";
			public const string LoveLevelUppedCount = "love_level_upped_count";
			public const string LovePt = "love_pt";
			public const string LastRoomAt = "last_room_at";
			public const string DressId = "dress_id";
			public const string MiniDressId = "mini_dress_id";
			public const string UpdatedAt = "updated_at";
			public const string CreatedAt = "created_at";
		}
	}
}
