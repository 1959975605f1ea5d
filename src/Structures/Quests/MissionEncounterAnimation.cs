using Lorderix.Structures.Quests;
using System.Collections.Generic;

namespace Lorderix.Structures.Quests
{
	/// <summary>
	/// クエストの襲撃演出
	/// </summary>
	public class MissionEncounterAnimation : Structure
	{
		/// <summary>
		/// battle_mission is the same key name that MissionAnimation and BeforeMission use.
		/// </summary>
		static class ValueKey
		{
			public const string BattleMission = "battle_mission";
			public const string UserRaidMissionId = "user_raid_mission_id";
		}

		/// <summary>
		/// Initializes a new <see cref="MissionEncounterAnimation"/> class.
		/// </summary>
		public MissionEncounterAnimation() {

		}

		/// <summary>
		/// Gets the view battle quest mission.
		/// </summary>
		public BattleQuestMission Mission { get; private set; }

		/// <summary>
		/// Gets the user raid mission identifier.
		/// </summary>
		public string UserRaidMissionId { get; private set; }

		/// <summary>
		/// UserRaidMissionId is kept as a string, not parsed to a number.
		/// </summary>
		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			Mission = ConvertTo<BattleQuestMission>(dictionary.GetValue(ValueKey.BattleMission));
			UserRaidMissionId = dictionary.GetValue<string>(ValueKey.UserRaidMissionId);
		}
	}
}
