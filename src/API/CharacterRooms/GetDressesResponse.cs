/*
 * Reads a user character, the dress and background catalogs with their unlocked id lists, and mini
 * motion names. Each catalog is paired with its unlocked ids to build a map from entry to whether
 * it is available.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.API.CharacterRooms
{
	public sealed class GetDressesResponse : ServerResponse
	{
		public GetDressesResponse() { }

		public UserCharacter UserCharacter { get; private set; }

		public Dictionary<CharacterRoomDress, bool> DressUnlockedMap { get; private set; }

		public Dictionary<CharacterRoomBackground, bool> BackgroundUnlockedMap { get; private set; }

		public List<string> MiniMotionNames { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.UserCharacter = ConvertTo<UserCharacter>(dictionary.GetValue(ValueKey.UserCharacter));

			var dresses = ConvertToList<CharacterRoomDress>(dictionary.GetValue(ValueKey.Dresses));
			var unlockedDressIds = dictionary.GetList<int>(ValueKey.UnlockedDresseIds);

			// An entry counts as unlocked when it is not locked at all or its id appears in the
			// unlocked list. For example, a locked dress with Id 5 maps to true only if 5 is in
			// unlocked_dress_ids. ToDictionary keys on the object itself and throws
			// ArgumentException if two entries compare equal. Contains scans the list once per
			// entry.
			this.DressUnlockedMap = dresses.ToDictionary(a => a, a => !a.Locked || unlockedDressIds.Contains(a.Id));

			var backgrounds = ConvertToList<CharacterRoomBackground>(dictionary.GetValue(ValueKey.Backgrounds));
			var unlockedBackgroundIds = dictionary.GetList<int>(ValueKey.UnlockedBackgroundIds);

			// Backgrounds follow the same rule as dresses, using the unlocked_background_ids list.
			this.BackgroundUnlockedMap = backgrounds.ToDictionary(a => a, a => !a.Locked || unlockedBackgroundIds.Contains(a.Id));

			this.MiniMotionNames = dictionary.GetList<string>(ValueKey.MiniMotionNames);
		}

		private static class ValueKey
		{
			public const string UserCharacter = "user_character";

			public const string Dresses = "dresses";

			public const string UnlockedDresseIds = "unlocked_dress_ids";

			public const string Backgrounds = "backgrounds";

			public const string UnlockedBackgroundIds = "unlocked_background_ids";

			public const string MiniMotionNames = "mini_motion_names";
		}
	}
}
