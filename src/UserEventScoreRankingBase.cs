/*
 * Reads a user's event score and rank from a dictionary as two ints, with no timestamps. It then
 * calls AfterInitialize so a subclass can take more fields from the same dictionary. Rank is
 * stored as given and is not derived from Point here.
 */
using System.Collections.Generic;

namespace Lorderix
{
	public class UserEventScoreRankingBase : Entity
	{
		public string UserId { get; private set; }
		public int Point { get; private set; }
		public int Rank { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			Point = dictionary.GetValue<int>(ValueKey.Point);
			Rank = dictionary.GetValue<int>(ValueKey.Rank);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string UserId = "user_id";
			public const string Point = "point";
			public const string Rank = "rank";
		}
	}
}
