/*
 * Turns the dictionary describing the end of a quest's last mission into typed values: the success
 * flag, the quest result, the mission with its remaining HP, the battle cards with a card-to-exp
 * map, a mini Live2D asset, the tension bonus and two messages. The base Structure.Initialize
 * reads the view session status first and then calls DoInitialize here. DoInitialize fills each
 * property once, and every setter is private.
 */
using GameKit;
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.Structures.Quests
{
	public class AfterLastMission : Structure
	{
		private static class ValueKey
		{
			public const string Succeeded = "succeeded";
			public const string QuestResult = "quest_result";
			public const string Damage = "damage";
			public const string Mission = "mission";
			public const string ViewCards = "cards";
			public const string CardLevelExpMap = "card_level_exp_map";
			public const string Live2dCharacterId = "live2d_character_id";
			public const string Live2dDress = "live2d_dress";
			public const string Live2dMotion = "live2d_motion";
			public const string TensionBonus = "tension_bonus";
			public const string LastTensionMessage = "last_tension_message";
			public const string RetryConfirmMessage = "retry_confirm_message";
		}

		public AfterLastMission() {

		}

		public bool Succeeded { get; private set; }
		public QuestResult QuestResult { get; private set; }
		public QuestMission Mission { get; private set; }
		public int CurrentHp { get; private set; }
		public List<ViewCardBattle> ViewCards { get; private set; }
		public Dictionary<int, int> CardLevelExpMap { get; private set; }
		public Live2dAsset Live2dAsset { get; private set; }
		public int TensionBonus { get; private set; }
		public string LastTensionMessage { get; private set; }
		public string RetryConfirmMessage { get; private set; }

		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			Succeeded = dictionary.GetValue<bool>(ValueKey.Succeeded);
			// Mission and HP are read only when the mission key is present and non-null; otherwise
			// Mission stays null and CurrentHp stays 0.
			if (dictionary.ContainsKey(ValueKey.Mission) && dictionary.GetValue(ValueKey.Mission) != null) {
				Mission = ConvertTo<QuestMission>(dictionary.GetValue(ValueKey.Mission));
				if (dictionary.ContainsKey(ValueKey.Damage)) {
					// Remaining HP is the mission's Hp minus the damage dealt, e.g. Hp 100 and
					// damage 30 give 70; without a damage key CurrentHp stays 0.
					CurrentHp = Mission.Hp - dictionary.GetValue<int>(ValueKey.Damage);
				}
			}
			// Without this key QuestResult stays null.
			if (dictionary.ContainsKey(ValueKey.QuestResult)) {
				QuestResult = ConvertTo<QuestResult>(dictionary.GetValue(ValueKey.QuestResult));
			}
			ViewCards = ConvertToList<ViewCardBattle>(dictionary.GetValue(ValueKey.ViewCards));
			// Keys and values are parsed through their string form, e.g. {"12": 340} becomes 12 to
			// 340.
			CardLevelExpMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.CardLevelExpMap).ToDictionary(x => int.Parse(x.Key), x => int.Parse(x.Value.ToString()));
			string id = dictionary.GetValue<string>(ValueKey.Live2dCharacterId);
			string dress = dictionary.GetValue<string>(ValueKey.Live2dDress);
			string motion = dictionary.GetValue<string>(ValueKey.Live2dMotion);
			// The three Live2D strings are combined into one mini asset instead of being stored
			// separately.
			Live2dAsset = Character.CreateMiniLive2dAsset(id, dress, motion);
			TensionBonus = dictionary.GetValue<int>(ValueKey.TensionBonus);
			LastTensionMessage = dictionary.GetValue<string>(ValueKey.LastTensionMessage);
			RetryConfirmMessage = dictionary.GetValue<string>(ValueKey.RetryConfirmMessage);
		}
	}
}
