/*
 * Turns a card properties response into typed fields. An album view, the abilities and a skill are
 * read with no presence check. The synchronize skill, usage rank progress, level experience map
 * and experience to next level are read only when their keys are present, and some only when also
 * non-null. A property whose key is skipped keeps its default: null for references, 0 for ints,
 * false for IsMaxLevel. The class is not sealed, and LimitBreakByItemResponse inherits this
 * parsing unchanged.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Cards
{
	public class GetCardPropertiesResponse : ServerResponse
	{
		public GetCardPropertiesResponse() { }

		public ViewAlbum ViewAlbum { get; private set; }

		public List<CardAbility> Abilities { get; private set; }

		public Skill Skill { get; private set; }

		public SynchronizeSkill SynchronizeSkill { get; private set; }

		public int UsageRank { get; private set; }

		public int MaxUsageRank { get; private set; }

		public int UsagePtInCurrentRank { get; private set; }

		public int RequiredUsagePtToNextRank { get; private set; }

		public Dictionary<int, int> LevelRequiredExpMap { get; private set; }

		public int RequiredExpToNextLevel { get; private set; }

		public bool IsMaxLevel { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.ViewAlbum = ConvertTo<ViewAlbum>(dictionary.GetValue(ValueKey.ViewAlbum));
			this.Abilities = ConvertToList<CardAbility>(dictionary.GetValue(ValueKey.Abilities));
			this.Skill = ConvertTo<Skill>(dictionary.GetValue(ValueKey.Skill));

			// SynchronizeSkill stays null when the key is missing or carries null, so callers must
			// null-check it.
			if (dictionary.ContainsKey(ValueKey.SynchronizeSkill) &&
				dictionary.GetValue(ValueKey.SynchronizeSkill) != null)
			{
				this.SynchronizeSkill = ConvertTo<SynchronizeSkill>(dictionary.GetValue(ValueKey.SynchronizeSkill));
			}

			// Only presence is checked for the two rank keys, not null, unlike the usage point
			// keys below.
			if (dictionary.ContainsKey(ValueKey.UsageRank))
			{
				this.UsageRank = dictionary.GetValue<int>(ValueKey.UsageRank);
			}

			if (dictionary.ContainsKey(ValueKey.MaxUsageRank))
			{
				this.MaxUsageRank = dictionary.GetValue<int>(ValueKey.MaxUsageRank);
			}

			if (dictionary.ContainsKey(ValueKey.UsagePtInCurrentRank) &&
				dictionary.GetValue(ValueKey.UsagePtInCurrentRank) != null)
			{
				this.UsagePtInCurrentRank = dictionary.GetValue<int>(ValueKey.UsagePtInCurrentRank);
			}

			if (dictionary.ContainsKey(ValueKey.RequiredUsagePtToNextRank) &&
				dictionary.GetValue(ValueKey.RequiredUsagePtToNextRank) != null)
			{
				this.RequiredUsagePtToNextRank = dictionary.GetValue<int>(ValueKey.RequiredUsagePtToNextRank);
			}

			if (dictionary.ContainsKey(ValueKey.LevelRequiredExpMap) &&
				dictionary.GetValue(ValueKey.LevelRequiredExpMap) != null)
			{
				// ConvertToDictionary<int, int> turns the string-keyed level map into an
				// int-to-int map. If the key is absent or null, LevelRequiredExpMap stays null.
				this.LevelRequiredExpMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.LevelRequiredExpMap).ConvertToDictionary<int, int>();
			}

			if (dictionary.ContainsKey(ValueKey.RequiredExpToNextLevel))
			{
				this.RequiredExpToNextLevel = dictionary.GetValue<int>(ValueKey.RequiredExpToNextLevel);
				// A required experience of 0 marks the card as max level. For example, 0 gives
				// true and 150 gives false. When the key is absent, IsMaxLevel stays false.
				this.IsMaxLevel = this.RequiredExpToNextLevel == 0;
			}
		}

		private static class ValueKey
		{
			public const string ViewAlbum = "view_album";

			public const string Abilities = "abilities";

			public const string Skill = "skill";

			public const string SynchronizeSkill = "synchronize_skill";

			public const string UsageRank = "usage_rank";

			public const string MaxUsageRank = "max_usage_rank";

			public const string UsagePtInCurrentRank = "usage_pt_in_current_rank";

			public const string RequiredUsagePtToNextRank = "required_usage_pt_to_next_rank";

			public const string CurrentMaxLevel = "current_max_level";

			public const string LevelRequiredExpMap = "level_required_exp_map";

			public const string RequiredExpToNextLevel = "required_exp_to_next_level";
		}
	}
}
