/*
 * Reads a user character and a map from love level to required points, converted from string keys
 * to int keys and values. The map is read with no presence or null check, unlike the optional map
 * in the character room IndexResponse.
 */
using System.Collections.Generic;

namespace Lorderix.API.CharacterRooms
{
	public sealed class GetLoveLevelRequiredPtMapResponse : ServerResponse
	{
		public GetLoveLevelRequiredPtMapResponse() { }

		public UserCharacter UserCharacter { get; private set; }

		public Dictionary<int, int> LoveLevelRequiredPtMap { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.UserCharacter = ConvertTo<UserCharacter>(dictionary.GetValue(ValueKey.UserCharacter));
			this.LoveLevelRequiredPtMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.LoveLevelRequiredPtMap).ConvertToDictionary<int, int>();
		}

		private static class ValueKey
		{
			public const string UserCharacter = "user_character";

			public const string LoveLevelRequiredPtMap = "love_level_required_pt_map";
		}
	}
}
