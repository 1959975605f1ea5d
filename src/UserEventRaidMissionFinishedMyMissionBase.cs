/*
 * Holds one finished raid mission from the user's own list, read from a dictionary. Initialize
 * reads thirteen values under the ValueKey keys and then calls AfterInitialize. The fields are
 * those of the friend finished-mission record without IndexId, so the two types share everything
 * else, including the display card pair and DiscoveredAt.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserEventRaidMissionFinishedMyMissionBase : Entity
	{
		public string UserId { get; private set; }
		public string Id { get; private set; }
		/// <summary>
		/// OwnerUserId is read from its own key, separate from UserId. This class never compares
		/// the two.
		/// </summary>
		public string OwnerUserId { get; private set; }
		public bool Finished { get; private set; }
		public int DisplayCardId { get; private set; }
		public bool DisplayCardEvolved { get; private set; }
		public int TypeId { get; private set; }
		public int DeckTypeId { get; private set; }
		public string Name { get; private set; }
		public string Description { get; private set; }
		public int Level { get; private set; }
		public string OwnerUserName { get; private set; }
		/// <summary>
		/// DiscoveredAt is the only timestamp here; no expiry or update time is read.
		/// </summary>
		public DateTime DiscoveredAt { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			Id = dictionary.GetValue<string>(ValueKey.Id);
			OwnerUserId = dictionary.GetValue<string>(ValueKey.OwnerUserId);
			Finished = dictionary.GetValue<bool>(ValueKey.Finished);
			DisplayCardId = dictionary.GetValue<int>(ValueKey.DisplayCardId);
			DisplayCardEvolved = dictionary.GetValue<bool>(ValueKey.DisplayCardEvolved);
			TypeId = dictionary.GetValue<int>(ValueKey.TypeId);
			DeckTypeId = dictionary.GetValue<int>(ValueKey.DeckTypeId);
			Name = dictionary.GetValue<string>(ValueKey.Name);
			Description = dictionary.GetValue<string>(ValueKey.Description);
			Level = dictionary.GetValue<int>(ValueKey.Level);
			OwnerUserName = dictionary.GetValue<string>(ValueKey.OwnerUserName);
			DiscoveredAt = dictionary.GetValue<DateTime>(ValueKey.DiscoveredAt);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string UserId = "user_id";
			public const string Id = "id";
			public const string OwnerUserId = "owner_user_id";
			public const string Finished = "finished";
			public const string DisplayCardId = "display_card_id";
			public const string DisplayCardEvolved = "display_card_evolved";
			public const string TypeId = "type_id";
			public const string DeckTypeId = "deck_type_id";
			public const string Name = "name";
			public const string Description = "description";
			public const string Level = "level";
			public const string OwnerUserName = "owner_user_name";
			public const string DiscoveredAt = "discovered_at";
		}
	}
}
