/*
 * Reads a character profile and up to three group views: class, club and committee. The profile is
 * converted unconditionally. Each group is converted only when its key is present and non-null,
 * and otherwise its property stays null, so callers must null-check each group before use.
 */
using Lorderix.Structures;
using System.Collections.Generic;

namespace Lorderix.API.CharacterRooms
{
	public sealed class GetCharacterProfileResponse : ServerResponse
	{
		public GetCharacterProfileResponse() { }

		public CharacterProfile CharacterProfile { get; private set; }

		public ViewCharacterGroup CharacterClassGroup { get; private set; }

		public ViewCharacterGroup CharacterClubGroup { get; private set; }

		public ViewCharacterGroup CharacterCommitteeGroup { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.CharacterProfile = Entity.ConvertTo<CharacterProfile>(dictionary.GetValue(ValueKey.CharacterProfile));

			// Both checks are needed. ContainsKey guards against an absent key, and the null test
			// guards against a key sent with a null value. Without them, either case would reach
			// ConvertTo. The same pattern repeats for the club and committee groups.
			if (dictionary.ContainsKey(ValueKey.CharacterClassGroup) && dictionary.GetValue(ValueKey.CharacterClassGroup) != null)
			{
				this.CharacterClassGroup = Entity.ConvertTo<ViewCharacterGroup>(dictionary.GetValue(ValueKey.CharacterClassGroup));
			}

			if (dictionary.ContainsKey(ValueKey.CharacterClubGroup) && dictionary.GetValue(ValueKey.CharacterClubGroup) != null)
			{
				this.CharacterClubGroup = Entity.ConvertTo<ViewCharacterGroup>(dictionary.GetValue(ValueKey.CharacterClubGroup));
			}

			if (dictionary.ContainsKey(ValueKey.CharacterCommitteeGroup) && dictionary.GetValue(ValueKey.CharacterCommitteeGroup) != null)
			{
				this.CharacterCommitteeGroup = Entity.ConvertTo<ViewCharacterGroup>(dictionary.GetValue(ValueKey.CharacterCommitteeGroup));
			}
		}

		private static class ValueKey
		{
			public const string CharacterProfile = "character_profile";

			public const string CharacterClassGroup = "character_class_group";

			public const string CharacterClubGroup = "character_club_group";

			public const string CharacterCommitteeGroup = "character_committee_group";
		}
	}
}
