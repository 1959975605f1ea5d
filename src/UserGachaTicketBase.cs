/*
 * Reads how many tickets a user holds for one gacha, keyed by user id and GachaId, together with
 * two timestamps. Initialize then calls AfterInitialize so a subclass can extend the parsing.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserGachaTicketBase : Entity
	{
		public string UserId { get; private set; }
		public int GachaId { get; private set; }
		/// <summary>
		/// Amount is stored exactly as read; this class does not check that it is positive.
		/// </summary>
		public int Amount { get; private set; }
		public DateTime UpdatedAt { get; private set; }
		public DateTime CreatedAt { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			GachaId = dictionary.GetValue<int>(ValueKey.GachaId);
			Amount = dictionary.GetValue<int>(ValueKey.Amount);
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
			public const string GachaId = "gacha_id";
			public const string Amount = "amount";
			public const string UpdatedAt = "updated_at";
			public const string CreatedAt = "created_at";
		}
	}
}
