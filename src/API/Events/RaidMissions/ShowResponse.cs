/*
 * Parses a raid mission's details: the mission, the view decks, and five per-deck total-power
 * maps. Each map is read from its own key and converted to an int-to-int dictionary. The five are
 * then gathered into BpBoostDeckTotalPowerMaps so a deck's map can be picked by index. The Base
 * properties and that list hold the same dictionary instances.
 */
using System.Collections.Generic;

namespace Lorderix.API.Events.RaidMissions
{
    public class ShowResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string Mission = "mission";
            public const string ViewDecks = "view_decks";
            public const string BpBoostDeck1TotalPowerMap = "bp_boost_deck1_total_power_map";
            public const string BpBoostDeck2TotalPowerMap = "bp_boost_deck2_total_power_map";
            public const string BpBoostDeck3TotalPowerMap = "bp_boost_deck3_total_power_map";
            public const string BpBoostDeck4TotalPowerMap = "bp_boost_deck4_total_power_map";
            public const string BpBoostDeck5TotalPowerMap = "bp_boost_deck5_total_power_map";
        }

        public global::Lorderix.Structures.ViewRaidMission Mission { get; private set; }
        public List<global::Lorderix.Structures.ViewDeck> ViewDecks { get; private set; }
        public Dictionary<int, int> BpBoostDeck1TotalPowerMapBase { get; private set; }
        public Dictionary<int, int> BpBoostDeck2TotalPowerMapBase { get; private set; }
        public Dictionary<int, int> BpBoostDeck3TotalPowerMapBase { get; private set; }
        public Dictionary<int, int> BpBoostDeck4TotalPowerMapBase { get; private set; }
        public Dictionary<int, int> BpBoostDeck5TotalPowerMapBase { get; private set; }
        /// <summary>
        /// Index 0 holds deck 1 and index 4 holds deck 5, so deck number n maps to index n - 1.
        /// </summary>
        public List<Dictionary<int, int>> BpBoostDeckTotalPowerMaps { get; private set; }    // インデックス番号: デッキ番号 [1-5]

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            this.Mission = Entity.ConvertTo<global::Lorderix.Structures.ViewRaidMission>(dictionary.GetValue(ValueKey.Mission));
            this.ViewDecks = Entity.ConvertToList<global::Lorderix.Structures.ViewDeck>(dictionary.GetValue(ValueKey.ViewDecks));
            // Each map is turned into Dictionary<int, int> by ConvertToDictionary. The five lines
            // differ only in the key they read and the property they fill.
            this.BpBoostDeck1TotalPowerMapBase = dictionary.GetValue<Dictionary<string, object>>(ValueKey.BpBoostDeck1TotalPowerMap).ConvertToDictionary<int, int>();
            this.BpBoostDeck2TotalPowerMapBase = dictionary.GetValue<Dictionary<string, object>>(ValueKey.BpBoostDeck2TotalPowerMap).ConvertToDictionary<int, int>();
            this.BpBoostDeck3TotalPowerMapBase = dictionary.GetValue<Dictionary<string, object>>(ValueKey.BpBoostDeck3TotalPowerMap).ConvertToDictionary<int, int>();
            this.BpBoostDeck4TotalPowerMapBase = dictionary.GetValue<Dictionary<string, object>>(ValueKey.BpBoostDeck4TotalPowerMap).ConvertToDictionary<int, int>();
            this.BpBoostDeck5TotalPowerMapBase = dictionary.GetValue<Dictionary<string, object>>(ValueKey.BpBoostDeck5TotalPowerMap).ConvertToDictionary<int, int>();
            // The order of the Add calls fixes the index mapping, and reordering them would give a
            // caller the wrong deck's map. Because the same references are added, a change made
            // through a Base property is also seen through the list.
            this.BpBoostDeckTotalPowerMaps = new List<Dictionary<int, int>>();
            this.BpBoostDeckTotalPowerMaps.Add(BpBoostDeck1TotalPowerMapBase);
            this.BpBoostDeckTotalPowerMaps.Add(BpBoostDeck2TotalPowerMapBase);
            this.BpBoostDeckTotalPowerMaps.Add(BpBoostDeck3TotalPowerMapBase);
            this.BpBoostDeckTotalPowerMaps.Add(BpBoostDeck4TotalPowerMapBase);
            this.BpBoostDeckTotalPowerMaps.Add(BpBoostDeck5TotalPowerMapBase);
        }
    }
}
