/*
 * Records a character's affection change: the user character and the character, the love level and
 * total points before the change, a level-to-points map and the view contents. The class derives
 * from Entity instead of Structure, so no view session status is read.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.Structures;

namespace Lorderix.UserModifications
{
	/// <summary>
	/// 好感度アップイベント
	/// </summary>
	public class CharacterDiff : Entity
	{
		static class ValueKey
		{
			public const string UserCharacter = "user_character";
			public const string Character = "character";
			public const string PreviousLoveLevel = "previous_love_level";
			public const string PreviousTotalLovePt = "previous_total_love_pt";
			public const string LoveLevelPtMap = "love_level_pt_map";
			public const string ViewContents = "view_contents";
		}

		public UserCharacter UserCharacter { get; private set; }
		public Character Character { get; private set; }
		public int PreviousLoveLevel { get; private set; }
		public int PreviousTotalLovePt { get; private set; }
		public Dictionary<int, int> LoveLevelPtMap { get; private set; }
		public List<ViewContent> ViewContents { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary) {
			UserCharacter = ConvertTo<UserCharacter>(dictionary.GetValue(ValueKey.UserCharacter));
			Character = ConvertTo<Character>(dictionary.GetValue(ValueKey.Character));
			PreviousLoveLevel = dictionary.GetValue<int>(ValueKey.PreviousLoveLevel);
			PreviousTotalLovePt = dictionary.GetValue<int>(ValueKey.PreviousTotalLovePt);
			// The map is built only when the key exists with a non-null value; otherwise
			// LoveLevelPtMap stays null.
			if (dictionary.ContainsKey(ValueKey.LoveLevelPtMap) && dictionary.GetValue(ValueKey.LoveLevelPtMap) != null) {
				// Keys and values are parsed from their string form, e.g. {"5": 1200} becomes 5 to
				// 1200.
				LoveLevelPtMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.LoveLevelPtMap).ToDictionary(x => int.Parse(x.Key), x => int.Parse(x.Value.ToString()));
			}
			ViewContents = ConvertToList<ViewContent>(dictionary.GetValue(ValueKey.ViewContents));
		}
	}
}
