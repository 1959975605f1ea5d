/*
 * Reads a user's coin entry from a dictionary: a numeric Id, the owning user id, an Amount, an
 * expiry time and two timestamps, each under its key in ValueKey. It then calls AfterInitialize.
 * The assignments are independent, so the order of CreatedAt and UpdatedAt here has no effect.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserCoinBase : Entity
	{
		public int Id { get; private set; }
		public string UserId { get; private set; }
		public int Amount { get; private set; }
		/// <summary>
		/// ExpiredAt is stored exactly as read. Nothing in this class compares it with the current
		/// time, so whether the coins are still usable is decided by callers.
		/// </summary>
		public DateTime ExpiredAt { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			Amount = dictionary.GetValue<int>(ValueKey.Amount);
			ExpiredAt = dictionary.GetValue<DateTime>(ValueKey.ExpiredAt);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string Id = "id";
			public const string UserId = "user_id";
			public const string Amount = "amount";
			public const string ExpiredAt = "expired_at";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
