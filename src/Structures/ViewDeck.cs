/*
 * Models a battle deck as its stored deck record plus the cards to display and the synchronize
 * skill data. The power totals and SynchronizeCount are recomputed from ViewCards on every read.
 * GetPower lets callers choose among the three totals by enum.
 */
using System.Collections.Generic;
using GameKit;
using System.Linq;

namespace Lorderix.Structures
{
    public class ViewDeck : Entity
    {
        private static class ValueKey
        {
            public const string UserDeck = "user_deck";
            public const string SynchronizeSkillName = "synchronize_skill_name";
            public const string SynchronizeCharacterIds = "synchronize_character_ids";
            public const string ViewCards = "view_cards";
        }

        public UserDeck UserDeck { get; private set; }
        public string SynchronizeSkillName { get; set; }
        public List<int> SynchronizeCharacterIds { get; set; }
        public List<ViewCardBattle> ViewCards { get; set; }

	    /// <summary>
	    /// Empty deck slots arrive as null entries, and all the totals skip them.
	    /// </summary>
	    public int TotalOffensePower { get { return ViewCards.Where(a => a != null).Sum(a => a.OffensePower); } }

		public int TotalDefensePower { get { return ViewCards.Where(a => a != null).Sum(a => a.DefensePower); } }

        public int TotalTotalPower { get { return ViewCards.Where(a => a != null).Sum(a => a.TotalPower); } }

        /// <summary>
        /// Counts distinct character ids among the non-null cards that appear in
        /// SynchronizeCharacterIds. For example, cards with character ids 3, 3, 5 and 7 against
        /// synchronize ids [3, 7] give the distinct ids 3, 5 and 7, and the count is 2.
        /// </summary>
        public int SynchronizeCount { get { return ViewCards.Where(a => a != null).Select(a => a.Card.CharacterId).Distinct().Count(a => SynchronizeCharacterIds.Contains(a)); } }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            UserDeck = ConvertTo<UserDeck>(dictionary.GetValue(ValueKey.UserDeck));
            SynchronizeSkillName = dictionary.GetValue<string>(ValueKey.SynchronizeSkillName);
	        SynchronizeCharacterIds = dictionary.GetList<int>(ValueKey.SynchronizeCharacterIds);
	        ViewCards = ConvertToList<ViewCardBattle>(dictionary.GetValue(ValueKey.ViewCards));
        }

        public int GetPower(BattleDeckPowerType powerType)
        {
            switch (powerType)
            {
                case BattleDeckPowerType.Offense:
                    return TotalOffensePower;
                case BattleDeckPowerType.Defense:
                    return TotalDefensePower;
                case BattleDeckPowerType.Total:
                    return TotalTotalPower;
                // Any enum value outside the three handled cases yields 0 power.
                default:
                    return 0;
            }
        }
    }
}
