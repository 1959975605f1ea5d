/*
 * Builds a display model of one character group from a key/value dictionary: the group itself,
 * each member profile paired with its character, and a map from character to role name. Initialize
 * fills Members first. It then picks one of three generator methods, and that method reads Members
 * to build MemberRoleMap, so the order matters. The three generators differ only in which role
 * name and order number fields of the profile they read.
 */
using System.Collections.Generic;
using System.Linq;
using GameKit;

namespace Lorderix.Structures
{
    public class ViewCharacterGroup : Entity
    {
        private static class ValueKey
        {
            public const string CharacterGroup = "character_group";
            public const string Members = "members";
            public const string Characters = "characters";
        }

        public CharacterGroup CharacterGroup { get; private set; }
        public Dictionary<CharacterProfile, Character> Members { get; private set; }
        public Dictionary<Character, string> MemberRoleMap { get; private set; }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            CharacterGroup = ConvertTo<CharacterGroup>(dictionary.GetValue(ValueKey.CharacterGroup));
            var characterProfiles = ConvertToList<CharacterProfile>(dictionary.GetValue(ValueKey.Members));
            var characters = ConvertToList<Character>(dictionary.GetValue(ValueKey.Characters));

            // Each profile is paired with the first character in the list whose Id equals the
            // profile's CharacterId. A profile with no matching character is paired with null.
            Members = characterProfiles.ToDictionary(a => a, _ => characters.Find(character => character.Id == _.CharacterId));

            // The group kind is judged from the first profile only. With no profiles,
            // MemberRoleMap stays null. If more than one id matches the group's Id, the later
            // check overwrites the earlier one, so club beats committee, which beats class.
            if (characterProfiles.Count > 0)
            {
                if (characterProfiles[0].ClassId == CharacterGroup.Id)
	                MemberRoleMap = GenerateClassMemberRoleMap();
                if (characterProfiles[0].CommitteeId == CharacterGroup.Id)
                    MemberRoleMap = GenerateCommitteeMemberRoleMap();
                if (characterProfiles[0].ClubId == CharacterGroup.Id)
                    MemberRoleMap = GenerateClubMemberRoleMap();
            }
        }

        /// <summary>
        /// Drops members whose character is null. Sorts those with a role name before those
        /// without, then by order number within each block. For example, roles "Leader"(2), ""(1)
        /// and "Vice"(1) come out as Vice, Leader, then the empty one. ToDictionary throws if two
        /// profiles resolve to the same character.
        /// </summary>
        private Dictionary<Character, string> GenerateClubMemberRoleMap()
        {
            return Members.Where(a => a.Value != null).OrderBy(a => string.IsNullOrEmpty(a.Key.ClubRoleName) ? 1 : 0).ThenBy(a => a.Key.ClubOrderNum).ToDictionary(a => a.Value, a => a.Key.ClubRoleName);
        }

        private Dictionary<Character, string> GenerateClassMemberRoleMap()
        {
            return Members.Where(a => a.Value != null).OrderBy(a => string.IsNullOrEmpty(a.Key.ClassRoleName) ? 1 : 0).ThenBy(a => a.Key.ClassOrderNum).ToDictionary(a => a.Value, a => a.Key.ClassRoleName);
        }

        private Dictionary<Character, string> GenerateCommitteeMemberRoleMap()
        {
            return Members.Where(a => a.Value != null).OrderBy(a => string.IsNullOrEmpty(a.Key.CommitteeRoleName) ? 1 : 0).ThenBy(a => a.Key.CommitteeOrderNum).ToDictionary(a => a.Value, a => a.Key.CommitteeRoleName);
        }
    }
}
