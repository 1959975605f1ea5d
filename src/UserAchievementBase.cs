/*
 * Fills a user's achievement state from a dictionary. Initialize reads UserId, the unlockable_ids
 * and unlocked_ids lists through GetList<object> and the two timestamps, then calls
 * AfterInitialize. The class has no Id property, and UserId is read as a string.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserAchievementBase : Entity
	{
		public UserAchievementBase()
		{
		}

		public string UserId{ get; private set;}

		/// <summary>
		/// Both id lists keep their elements typed as object. This class neither converts nor
		/// compares them, so it does not check that unlocked ids appear among the unlockable ones.
		/// </summary>
		public List<object> UnlockableIdsBase{ get; private set;}

		public List<object> UnlockedIdsBase{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			UnlockableIdsBase = dictionary.GetList<object>(ValueKey.UnlockableIds);
			UnlockedIdsBase = dictionary.GetList<object>(ValueKey.UnlockedIds);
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
			public const string UnlockableIds = "unlockable_ids";
			public const string UnlockedIds = "unlocked_ids";
			public const string UpdatedAt = "updated_at";
			public const string CreatedAt = "created_at";
		}
	}
}
