/*
 * Builds a quest's read-only properties from a dictionary. Initialize fetches Id, Name, OrderNum
 * and the two timestamps by their snake_case ValueKey names through GetValue, then calls the
 * AfterInitialize hook for subclasses.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class QuestBase : Entity
	{
		public QuestBase()
		{
		}

		public int Id{ get; private set;}

		public string Name{ get; private set;}

		public int OrderNum{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			Name = dictionary.GetValue<string>(ValueKey.Name);
			OrderNum = dictionary.GetValue<int>(ValueKey.OrderNum);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);

			AfterInitialize(dictionary);
		}

		/// <summary>
		/// Empty by default; an override runs after all five properties are assigned and receives
		/// the same dictionary.
		/// </summary>
		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string Id = "id";
			public const string Name = "name";
			public const string OrderNum = "order_num";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
