/*
 * Fills a stamp's read-only properties from a string-keyed dictionary, each via GetValue under its
 * ValueKey name. It then calls the AfterInitialize hook so subclasses can read further entries.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class StampBase : Entity
	{
		public StampBase()
		{
		}

		public int Id{ get; private set;}

		public string DisplayName{ get; private set;}

		public bool Locked{ get; private set;}

		public DateTime BeganAt{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			DisplayName = dictionary.GetValue<string>(ValueKey.DisplayName);
			// locked is converted to bool and began_at to DateTime; each conversion is left to
			// GetValue, with the property's type as its type argument.
			Locked = dictionary.GetValue<bool>(ValueKey.Locked);
			BeganAt = dictionary.GetValue<DateTime>(ValueKey.BeganAt);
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
			public const string DisplayName = "display_name";
			public const string Locked = "locked";
			public const string BeganAt = "began_at";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
