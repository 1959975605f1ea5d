using GameKit;
using System.Collections.Generic;

namespace Lorderix
{
	/// <summary>
	/// Class for battle raid mission.
	/// </summary>
	public class BattleRaidMission : Entity, IBattleMission
	{
		/// <summary>
		/// Raid mission.
		/// </summary>
		public EventRaidMission RaidMission { get; private set; }
		/// <summary>
		/// Quest mission entity.
		/// </summary>
		public QuestMission Mission { get; private set; }
		/// <summary>
		/// Max HP.
		/// </summary>
		public int MaxHP { get; private set; }

		/// <summary>
		/// Total damage.
		/// </summary>
		public int TotalDamage { get; private set; }

		/// <summary>
		/// Previous damage.
		/// </summary>
		public int PreviousDamage { get; private set; }

		/// <summary>
		/// Level.
		/// </summary>
		public int Level { get; private set; }

		/// <summary>
		/// Background image.
		/// </summary>
		public Asset BackgroundImage { get; private set; }
		/// <summary>
		/// Bgm asset.
		/// </summary>
		public Asset BgmAsset { get; private set; }
		/// <summary>
		/// Character name.
		/// </summary>
		public string CharacterName { get; private set; }

		/// <summary>
		/// Class for value keys.
		/// </summary>
		private static class ValueKey
		{
			public const string RaidMission			= "raid_mission";
			public const string Mission				= "mission";
			public const string TotalDamage			= "total_damage";
			public const string PreviousDamage		= "previous_damage";
			public const string Level				= "level";
			public const string BgmAsset			= "bgm_asset";
			public const string CharacterName		= "character_name";
			public const string MaxHP				= "max_hp";
		}

		/// <summary>
		/// Initializes with a dictionary.
		/// </summary>
		/// <param name="dictionary">Dictionary.</param>
		public override void Initialize(Dictionary<string,object> dictionary)
		{
			RaidMission		= ConvertTo<EventRaidMission>(dictionary.GetValue(ValueKey.RaidMission));
			Mission			= ConvertTo<QuestMission>(dictionary.GetValue(ValueKey.Mission));
			// Raid max HP comes from the server value, not from the quest mission.
			MaxHP			= dictionary.GetValue<int>(ValueKey.MaxHP);
			TotalDamage		= dictionary.GetValue<int>(ValueKey.TotalDamage);
			PreviousDamage	= dictionary.GetValue<int>(ValueKey.PreviousDamage);
			Level			= dictionary.GetValue<int>(ValueKey.Level);
			// Raids only use the mission's background image; there is no fallback by background
			// id, so this may be null.
			BackgroundImage	= Mission.BackgroundImageAsset;
			BgmAsset		= ConvertTo<UnityAsset>(dictionary.GetValue(ValueKey.BgmAsset)).Asset;
			CharacterName	= dictionary.GetValue<string>(ValueKey.CharacterName);
		}
	}
}
