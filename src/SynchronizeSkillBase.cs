/*
 * Reads a skill record's Id, Type, Name, CardId and timestamps from a string-keyed dictionary via
 * GetValue. It then calls AfterInitialize so a subclass can add its own parsing.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class SynchronizeSkillBase : Entity
	{
		public SynchronizeSkillBase()
		{
		}

		public int Id{ get; private set;}

		/// <summary>
		/// Kept as the raw string from the type entry; no parsing into an enum or number happens
		/// here.
		/// </summary>
		public string Type{ get; private set;}

		public string Name{ get; private set;}

		public int CardId{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			Type = dictionary.GetValue<string>(ValueKey.Type);
			Name = dictionary.GetValue<string>(ValueKey.Name);
			CardId = dictionary.GetValue<int>(ValueKey.CardId);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);

			AfterInitialize(dictionary);
		}

		/// <summary>
		/// Empty default; overrides run after all six properties are assigned.
		/// </summary>
		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string Id = "id";
			public const string Type = "type";
			public const string Name = "name";
			public const string CardId = "card_id";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
