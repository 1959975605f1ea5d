/*
 * Pairs a user id with a community id and two timestamps, all read from a dictionary by
 * Initialize. Initialize then hands the same dictionary to the empty virtual AfterInitialize, so a
 * subclass can parse more keys after these four properties are set.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserCommunityBase : Entity
	{
		public string UserId { get; private set; }
		public int CommunityId { get; private set; }
		public DateTime UpdatedAt { get; private set; }
		public DateTime CreatedAt { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			CommunityId = dictionary.GetValue<int>(ValueKey.CommunityId);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string UserId = "user_id";
			public const string CommunityId = "community_id";
			public const string UpdatedAt = "updated_at";
			public const string CreatedAt = "created_at";
		}
	}
}
