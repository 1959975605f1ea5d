/*
 * Reads a user id and a single int Amount from a dictionary, then calls AfterInitialize so a
 * subclass can read further keys.
 */
using System.Collections.Generic;

namespace Lorderix
{
	public class UserImpressionPtBase : Entity
	{
		public string UserId { get; private set; }
		public int Amount { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			Amount = dictionary.GetValue<int>(ValueKey.Amount);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string UserId = "user_id";
			public const string Amount = "amount";
		}
	}
}
