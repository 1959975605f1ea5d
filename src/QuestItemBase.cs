/*
 * Fills a quest item from a dictionary: Initialize reads each property under its ValueKey name
 * with GetValue and then calls AfterInitialize for subclass work.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class QuestItemBase : Entity
	{
		public QuestItemBase()
		{
		}

		public int Id{ get; private set;}

		public string Name{ get; private set;}

		/// <summary>
		/// Holds the nested content_map entry as an untyped string-to-object map. Its values come
		/// through as object, so code reading it must cast each one itself.
		/// </summary>
		public Dictionary<string, object> ContentMapBase{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			Name = dictionary.GetValue<string>(ValueKey.Name);
			ContentMapBase = dictionary.GetValue<Dictionary<string, object>>(ValueKey.ContentMap);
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
			public const string ContentMap = "content_map";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
