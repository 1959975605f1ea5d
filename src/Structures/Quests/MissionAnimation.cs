/*
 * Pairs a battle mission with its MissionResult for playing the mission effect. Both nested
 * dictionaries are converted into typed objects after the base class has read the view session
 * status.
 */
using Lorderix.Structures.Quests;
using System.Collections.Generic;

namespace Lorderix.Structures.Quests
{
	public class MissionAnimation : Structure
	{
		static class ValueKey
		{
			public const string BattleMission = "battle_mission";
			public const string MissionResult = "mission_result";
		}

		public MissionAnimation() {

		}

		public BattleQuestMission BattleMission { get; private set; }
		public MissionResult MissionResult { get; private set; }

		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			BattleMission = ConvertTo<BattleQuestMission>(dictionary.GetValue(ValueKey.BattleMission));
			MissionResult = ConvertTo<MissionResult>(dictionary.GetValue(ValueKey.MissionResult));
		}
	}
}
