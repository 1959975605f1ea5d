/*
 * Holds a user's friend list, read from a dictionary: the user id, the friend ids under
 * "friend_ids" and two timestamps. Initialize then calls AfterInitialize so a subclass can convert
 * the list.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserFriendshipBase : Entity
	{
		public string UserId { get; private set; }
		/// <summary>
		/// Filled by GetList&lt;object&gt;, so each friend id stays typed as object and must be
		/// cast before use as a string.
		/// </summary>
		public List<object> FriendIdsBase { get; private set; }
		public DateTime UpdatedAt { get; private set; }
		public DateTime CreatedAt { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			FriendIdsBase = dictionary.GetList<object>(ValueKey.FriendIds);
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
			public const string FriendIds = "friend_ids";
			public const string UpdatedAt = "updated_at";
			public const string CreatedAt = "created_at";
		}
	}
}
