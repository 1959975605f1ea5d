/*
 * Reads a quest location's fields out of a string-keyed dictionary. Initialize converts each entry
 * named in ValueKey to the matching property type and then runs the AfterInitialize hook, so
 * subclass code sees a fully populated base.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class QuestLocationBase : Entity
	{
		public QuestLocationBase()
		{
		}

		public int Id{ get; private set;}

		public string Name{ get; private set;}

		public int BackgroundId{ get; private set;}

		public int TimeRange{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		/// <summary>
		/// Every setter is private, so this method is the only place these values change. A second
		/// call replaces all of them with the new dictionary's values.
		/// </summary>
		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			Name = dictionary.GetValue<string>(ValueKey.Name);
			BackgroundId = dictionary.GetValue<int>(ValueKey.BackgroundId);
			TimeRange = dictionary.GetValue<int>(ValueKey.TimeRange);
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
			public const string Name = "name";
			public const string BackgroundId = "background_id";
			public const string TimeRange = "time_range";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
