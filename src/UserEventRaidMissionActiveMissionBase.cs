/*
 * Holds one raid mission entry listed as active for a user, filled from a dictionary. Initialize
 * reads fourteen values under the keys in ValueKey: string ids, two flags, numeric type ids and
 * display text. It then calls AfterInitialize for subclass parsing. UserId and OwnerUserId come
 * from separate keys and sit beside the owner's display name.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserEventRaidMissionActiveMissionBase : Entity
	{
		public string UserId { get; private set; }
		/// <summary>
		/// Id and IndexId are both strings, unlike the int ids in most other records here. They are
		/// read from the separate keys "id" and "index_id".
		/// </summary>
		public string Id { get; private set; }
		public string IndexId { get; private set; }
		public string OwnerUserId { get; private set; }
		/// <summary>
		/// Attacked is read from "attacked". The two finished-mission records read "finished" in
		/// its place and otherwise carry similar fields.
		/// </summary>
		public bool Attacked { get; private set; }
		public int DisplayCardId { get; private set; }
		/// <summary>
		/// Read as a pair with DisplayCardId. The flag is kept apart from the id, so the same card
		/// id can appear with the flag either true or false.
		/// </summary>
		public bool DisplayCardEvolved { get; private set; }
		public int TypeId { get; private set; }
		public int DeckTypeId { get; private set; }
		public string Name { get; private set; }
		public string Description { get; private set; }
		public int Level { get; private set; }
		public string OwnerUserName { get; private set; }
		/// <summary>
		/// ExpiredAt is the only timestamp in this record; there is no CreatedAt or UpdatedAt.
		/// </summary>
		public DateTime ExpiredAt { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			Id = dictionary.GetValue<string>(ValueKey.Id);
			IndexId = dictionary.GetValue<string>(ValueKey.IndexId);
			OwnerUserId = dictionary.GetValue<string>(ValueKey.OwnerUserId);
			Attacked = dictionary.GetValue<bool>(ValueKey.Attacked);
			DisplayCardId = dictionary.GetValue<int>(ValueKey.DisplayCardId);
			DisplayCardEvolved = dictionary.GetValue<bool>(ValueKey.DisplayCardEvolved);
			TypeId = dictionary.GetValue<int>(ValueKey.TypeId);
			DeckTypeId = dictionary.GetValue<int>(ValueKey.DeckTypeId);
			Name = dictionary.GetValue<string>(ValueKey.Name);
			Description = dictionary.GetValue<string>(ValueKey.Description);
			Level = dictionary.GetValue<int>(ValueKey.Level);
			OwnerUserName = dictionary.GetValue<string>(ValueKey.OwnerUserName);
			ExpiredAt = dictionary.GetValue<DateTime>(ValueKey.ExpiredAt);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string UserId = "user_id";
			public const string Id = "id";
			public const string IndexId = "index_id";
			public const string OwnerUserId = "owner_user_id";
			public const string Attacked = "attacked";
			public const string DisplayCardId = "display_card_id";
			public const string DisplayCardEvolved = "display_card_evolved";
			public const string TypeId = "type_id";
			public const string DeckTypeId = "deck_type_id";
			public const string Name = "name";
			public const string Description = "description";
			public const string Level = "level";
			public const string OwnerUserName = "owner_user_name";
			public const string ExpiredAt = "expired_at";
		}
	}
}
