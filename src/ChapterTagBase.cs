/*
 * Holds a chapter tag's id and name with timestamps, copied from a string-keyed dictionary by
 * Initialize. Initialize then passes that dictionary to AfterInitialize for subclasses.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class ChapterTagBase : Entity
	{
		public ChapterTagBase ()
		{
		}

		public int Id { get; private set; }
		public string Name { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int> (ValueKey.Id);
			Name = dictionary.GetValue<string> (ValueKey.Name);
			CreatedAt = dictionary.GetValue<DateTime> (ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime> (ValueKey.UpdatedAt);
			// Called after the four fields are set, so overrides can read them.
			AfterInitialize (dictionary);
		}

		protected virtual void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// These keys are spelled the same as in the other records, such as created_at.
		/// </summary>
		protected static class ValueKey
		{
			public const string Id = "id";
			public const string Name = "name";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
