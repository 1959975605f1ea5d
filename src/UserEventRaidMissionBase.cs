/*
 * Holds a user's raid mission state, read from a dictionary. It carries a string Id plus a numeric
 * MissionId, discovery and expiry times, Level, a numeric Status, a flag under the
 * "support_rquested" key and a nested damage map. It then runs AfterInitialize so a subclass can
 * interpret the map or the status.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserEventRaidMissionBase : Entity
	{
		public string UserId { get; private set; }
		public string Id { get; private set; }
		public int MissionId { get; private set; }
		public DateTime ExpiredAt { get; private set; }
		public DateTime DiscoveredAt { get; private set; }
		/// <summary>
		/// Kept as the raw nested dictionary read from "user_damage_map". Its keys are strings and
		/// its values stay as object, so readers must cast each value themselves.
		/// </summary>
		public Dictionary<string, object> UserDamageMapBase { get; private set; }
		public int Level { get; private set; }
		/// <summary>
		/// Kept as a raw int; this class attaches no meaning to any particular value.
		/// </summary>
		public int Status { get; private set; }
		/// <summary>
		/// The property and the key keep the spelling SupportRquested and "support_rquested". The
		/// key string must match the incoming data exactly, so change it only together with the
		/// data.
		/// </summary>
		public bool SupportRquested { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			Id = dictionary.GetValue<string>(ValueKey.Id);
			MissionId = dictionary.GetValue<int>(ValueKey.MissionId);
			ExpiredAt = dictionary.GetValue<DateTime>(ValueKey.ExpiredAt);
			DiscoveredAt = dictionary.GetValue<DateTime>(ValueKey.DiscoveredAt);
			UserDamageMapBase = dictionary.GetValue<Dictionary<string, object>>(ValueKey.UserDamageMap);
			Level = dictionary.GetValue<int>(ValueKey.Level);
			Status = dictionary.GetValue<int>(ValueKey.Status);
			SupportRquested = dictionary.GetValue<bool>(ValueKey.SupportRquested);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string UserId = "user_id";
			public const string Id = "id";
			public const string MissionId = "mission_id";
			public const string ExpiredAt = "expired_at";
			public const string DiscoveredAt = "discovered_at";
			public const string UserDamageMap = "user_damage_map";
			public const string Level = "level";
			public const string Status = "status";
			public const string SupportRquested = "support_rquested";
			public const string UpdatedAt = "updated_at";
		}
	}
}
