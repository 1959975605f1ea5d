/*
 * Holds a user's stock of one item, read from a dictionary: ids, a held Amount, a UsedAmount, an
 * expiry and two timestamps. Initialize then calls AfterInitialize so a subclass can derive
 * further values after all seven are set.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserItemBase : Entity
	{
		public string UserId { get; private set; }
		public int ItemId { get; private set; }
		public int Amount { get; private set; }
		/// <summary>
		/// Amount and UsedAmount are stored separately and never combined here. A remaining count,
		/// such as 5 - 2 = 3, must be computed by the caller.
		/// </summary>
		public int UsedAmount { get; private set; }
		/// <summary>
		/// This expiry is read from "expire_at", while the coin and raid records use "expired_at".
		/// Keys copied between classes must be checked against the data.
		/// </summary>
		public DateTime ExpireAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }
		public DateTime CreatedAt { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			ItemId = dictionary.GetValue<int>(ValueKey.ItemId);
			Amount = dictionary.GetValue<int>(ValueKey.Amount);
			UsedAmount = dictionary.GetValue<int>(ValueKey.UsedAmount);
			ExpireAt = dictionary.GetValue<DateTime>(ValueKey.ExpireAt);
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
			public const string ItemId = "item_id";
			public const string Amount = "amount";
			public const string UsedAmount = "used_amount";
			public const string ExpireAt = "expire_at";
			public const string UpdatedAt = "updated_at";
			public const string CreatedAt = "created_at";
		}
	}
}
