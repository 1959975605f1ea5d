/*
 * Holds a chapter's id, name and ordering number from a string-keyed dictionary. Initialize copies
 * them along with the timestamps and then calls the AfterInitialize hook.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class ChapterBase : Entity
	{
		public ChapterBase ()
		{
		}

		public int Id { get; private set; }
		public string Name { get; private set; }
		public int OrderNum { get; private set; }
        public DateTime CreatedAt { get; private set; }
		public DateTime UpdatedAt { get; private set; }

		public override void Initialize (Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int> (ValueKey.Id);
			Name = dictionary.GetValue<string> (ValueKey.Name);
			// OrderNum is stored as given, and no ordering is applied here.
			OrderNum = dictionary.GetValue<int> (ValueKey.OrderNum);
			CreatedAt = dictionary.GetValue<DateTime> (ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime> (ValueKey.UpdatedAt);
			// Last, so an override sees every base property set.
			AfterInitialize (dictionary);
		}

		protected virtual void AfterInitialize (Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// Protected key names for subclass use.
		/// </summary>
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
