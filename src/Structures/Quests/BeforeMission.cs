/*
 * Gathers what is shown before a battle mission: the mission, whether it may be refused, the deck
 * view, stamina with its boost and maximum, and a map of BP boosts. Each property is set once from
 * its own key after the base class has read the view session status.
 */
using System.Linq;
using System.Collections.Generic;

namespace Lorderix.Structures.Quests
{
	public class BeforeMission : Structure
	{
		private static class ValueKey
		{
			public const string BattleMission = "battle_mission";
			public const string Refusable = "refusable";
			public const string ViewDeck = "view_deck";
			public const string StaminaBoost = "stamina_boost";
			public const string Stamina = "stamina";
			public const string MaxStamina = "max_stamina";
			public const string BpBoostMap = "bp_boost_map";
		}

		public BeforeMission() {

		}

		public BattleQuestMission Mission { get; private set; }
		public bool Refusable { get; private set; }
		public ViewDeck ViewDeck { get; private set; }
		public float StaminaBoost { get; private set; }
		public int Stamina { get; private set; }
		public int MaxStamina { get; private set; }
		public Dictionary<int, float> BpBoostMap { get; private set; }

		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			Mission = ConvertTo<BattleQuestMission>(dictionary.GetValue(ValueKey.BattleMission));
			Refusable = dictionary.GetValue<bool>(ValueKey.Refusable);
			ViewDeck = ConvertTo<ViewDeck>(dictionary.GetValue(ValueKey.ViewDeck));
			StaminaBoost = dictionary.GetValue<float>(ValueKey.StaminaBoost);
			Stamina = dictionary.GetValue<int>(ValueKey.Stamina);
			MaxStamina = dictionary.GetValue<int>(ValueKey.MaxStamina);
			// Keys are converted to int and values to float, e.g. {"3": 1.5} becomes 3 to 1.5f.
			BpBoostMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.BpBoostMap).ToDictionary(a => System.Convert.ToInt32(a.Key), a => System.Convert.ToSingle(a.Value));
		}
	}
}
