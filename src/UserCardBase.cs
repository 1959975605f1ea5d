/*
 * Builds a read-only record of one card a user holds, filled from a string-keyed dictionary.
 * Initialize looks up each property under a snake_case key from the nested ValueKey class and
 * converts it through the GetValue extension to the property's type. It then calls the
 * AfterInitialize hook. Every setter is private, so within this class only Initialize assigns
 * values. A derived class can add parsing only by overriding AfterInitialize.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserCardBase : Entity
	{
		public string UserId { get; private set; }
		public int CardId { get; private set; }
		public int Exp { get; private set; }
		public int Level { get; private set; }
		public int CurrentMaxLevel { get; private set; }
		public int UsagePt { get; private set; }
		public bool Special { get; private set; }
		public int Count { get; private set; }
		public int CharacterId { get; private set; }
		public int YearTypeId { get; private set; }
		public int RareTypeId { get; private set; }
		public int AtInitLevel { get; private set; }
		public int AtMax1Level { get; private set; }
		public int AtMax2Level { get; private set; }
		public int DfInitLevel { get; private set; }
		public int DfMax1Level { get; private set; }
		public int DfMax2Level { get; private set; }
		public DateTime UpdatedAt { get; private set; }
		public DateTime CreatedAt { get; private set; }

		/// <summary>
		/// Overrides the Entity entry point. Each assignment reads one key and does not depend on
		/// the others, so adding a field takes three steps: a property, a ValueKey constant and one
		/// line here. Calling Initialize again on the same instance overwrites every property with
		/// the values from the new dictionary.
		/// </summary>
		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			CardId = dictionary.GetValue<int>(ValueKey.CardId);
			Exp = dictionary.GetValue<int>(ValueKey.Exp);
			Level = dictionary.GetValue<int>(ValueKey.Level);
			CurrentMaxLevel = dictionary.GetValue<int>(ValueKey.CurrentMaxLevel);
			UsagePt = dictionary.GetValue<int>(ValueKey.UsagePt);
			Special = dictionary.GetValue<bool>(ValueKey.Special);
			Count = dictionary.GetValue<int>(ValueKey.Count);
			CharacterId = dictionary.GetValue<int>(ValueKey.CharacterId);
			YearTypeId = dictionary.GetValue<int>(ValueKey.YearTypeId);
			RareTypeId = dictionary.GetValue<int>(ValueKey.RareTypeId);
			AtInitLevel = dictionary.GetValue<int>(ValueKey.AtInitLevel);
			AtMax1Level = dictionary.GetValue<int>(ValueKey.AtMax1Level);
			AtMax2Level = dictionary.GetValue<int>(ValueKey.AtMax2Level);
			DfInitLevel = dictionary.GetValue<int>(ValueKey.DfInitLevel);
			DfMax1Level = dictionary.GetValue<int>(ValueKey.DfMax1Level);
			DfMax2Level = dictionary.GetValue<int>(ValueKey.DfMax2Level);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);

			// Runs after all nineteen properties are assigned, so an override can already read
			// Level, CurrentMaxLevel and the rest. It receives the same dictionary, so it can also
			// pull keys this class does not map.
			AfterInitialize(dictionary);
		}

		/// <summary>
		/// Empty by default, so a plain UserCardBase does nothing more after the mapped properties
		/// are set.
		/// </summary>
		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// Protected so derived classes can reuse these key names in AfterInitialize. Each string
		/// must match the dictionary's key exactly; for example, Level is read from "level" and
		/// CurrentMaxLevel from "current_max_level".
		/// </summary>
		protected static class ValueKey
		{
			public const string UserId = "user_id";
			public const string CardId = "card_id";
			public const string Exp = "exp";
			public const string Level = "level";
			public const string CurrentMaxLevel = "current_max_level";
			public const string UsagePt = "usage_pt";
			public const string Special = "special";
			public const string Count = "count";
			public const string CharacterId = "character_id";
			public const string YearTypeId = "year_type_id";
			public const string RareTypeId = "rare_type_id";
			public const string AtInitLevel = "at_init_level";
			public const string AtMax1Level = "at_max1_level";
			public const string AtMax2Level = "at_max2_level";
			public const string DfInitLevel = "df_init_level";
			public const string DfMax1Level = "df_max1_level";
			public const string DfMax2Level = "df_max2_level";
			public const string UpdatedAt = "updated_at";
			public const string CreatedAt = "created_at";
		}
	}
}
