/*
 * Describes the location choice step: the selectable location ids, a message, and two integer
 * maps, one of character locations and one of character scores.
 */
using System.Collections.Generic;

namespace Lorderix.Structures.Quests
{
	public class BeforeSelectLocation : Structure
	{
		private static class ValueKey
		{
			public const string LocationIds = "location_ids";
			public const string Message = "message";
			public const string CharacterLocationMap = "character_location_map";
			public const string CharacterScoreMap = "character_score_map";
		}

		public BeforeSelectLocation() {

		}

		public List<int> LocationIds { get; private set; }
		public string Message { get; private set; }
		public Dictionary<int, int> CharacterLocationMap { get; private set; }
		public Dictionary<int, int> CharacterScoreMap { get; private set; }

		protected override void DoInitialize(Dictionary<string, object> dictionary) {
			LocationIds = dictionary.GetList<int>(ValueKey.LocationIds);
			Message = dictionary.GetValue<string>(ValueKey.Message);
			// Both maps arrive as dictionaries with string keys and object values and are turned
			// into int-to-int dictionaries through ConvertToDictionary.
			CharacterLocationMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.CharacterLocationMap).ConvertToDictionary<int, int>();
			CharacterScoreMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.CharacterScoreMap).ConvertToDictionary<int, int>();
		}
	}
}
