/*
 * Turns one mission's dictionary into sixteen read-only properties. Initialize pulls each value by
 * the snake_case key held in ValueKey, converting it with GetValue to int, string, bool or
 * DateTime as the property requires, and finishes by calling AfterInitialize. Subclasses override
 * that hook to derive more data from the same dictionary, relying on every base property already
 * being set. The private setters mean only Initialize writes these values.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class QuestMissionBase : Entity
	{
		public QuestMissionBase()
		{
		}

		public int Id{ get; private set;}

		public string Name{ get; private set;}

		public int StageId{ get; private set;}

		public int CharacterId{ get; private set;}

		public string Dress{ get; private set;}

		public int BackgroundId{ get; private set;}

		public int TimeRange{ get; private set;}

		public int DisplayCardId{ get; private set;}

		public bool DisplayCardEvolved{ get; private set;}

		public string DisplayMessage{ get; private set;}

		public int Hp{ get; private set;}

		public int TypeId{ get; private set;}

		public int DeckTypeId{ get; private set;}

		public int RaidMissionId{ get; private set;}

		public DateTime CreatedAt{ get; private set;}

		public DateTime UpdatedAt{ get; private set;}

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			Id = dictionary.GetValue<int>(ValueKey.Id);
			Name = dictionary.GetValue<string>(ValueKey.Name);
			StageId = dictionary.GetValue<int>(ValueKey.StageId);
			CharacterId = dictionary.GetValue<int>(ValueKey.CharacterId);
			Dress = dictionary.GetValue<string>(ValueKey.Dress);
			BackgroundId = dictionary.GetValue<int>(ValueKey.BackgroundId);
			TimeRange = dictionary.GetValue<int>(ValueKey.TimeRange);
			DisplayCardId = dictionary.GetValue<int>(ValueKey.DisplayCardId);
			// This is the only bool in the class; its entry goes through GetValue<bool> rather
			// than the int or string conversion used around it.
			DisplayCardEvolved = dictionary.GetValue<bool>(ValueKey.DisplayCardEvolved);
			DisplayMessage = dictionary.GetValue<string>(ValueKey.DisplayMessage);
			Hp = dictionary.GetValue<int>(ValueKey.Hp);
			TypeId = dictionary.GetValue<int>(ValueKey.TypeId);
			DeckTypeId = dictionary.GetValue<int>(ValueKey.DeckTypeId);
			RaidMissionId = dictionary.GetValue<int>(ValueKey.RaidMissionId);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);

			AfterInitialize(dictionary);
		}

		/// <summary>
		/// Runs after all sixteen assignments; the base version does nothing.
		/// </summary>
		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// Each constant names the dictionary entry for the property of the same name. A subclass
		/// can use these keys in AfterInitialize without repeating the strings.
		/// </summary>
		protected static class ValueKey
		{
			public const string Id = "id";
			public const string Name = "name";
			public const string StageId = "stage_id";
			public const string CharacterId = "character_id";
			public const string Dress = "dress";
			public const string BackgroundId = "background_id";
			public const string TimeRange = "time_range";
			public const string DisplayCardId = "display_card_id";
			public const string DisplayCardEvolved = "display_card_evolved";
			public const string DisplayMessage = "display_message";
			public const string Hp = "hp";
			public const string TypeId = "type_id";
			public const string DeckTypeId = "deck_type_id";
			public const string RaidMissionId = "raid_mission_id";
			public const string CreatedAt = "created_at";
			public const string UpdatedAt = "updated_at";
		}
	}
}
