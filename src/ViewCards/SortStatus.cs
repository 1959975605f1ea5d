using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix.Structures;

namespace Lorderix.ViewCards
{
    /// <summary>
    /// Sort type, order and filters of a card list. Both filter sets start with every value, since an empty set matches no card.
    /// </summary>
    public class SortStatus
    {
        public ViewCard.CardSortType SortType { get; set; }
        public OrderType OrderType { get; set; }
        public HashSet<YearType> FilterYearTypes { get; private set; }
        public HashSet<Cards.RareType> FilterRareTypes { get; private set; }

        public SortStatus()
        {
            FilterYearTypes = new HashSet<YearType>(Enum.GetValues(typeof(YearType)).Cast<YearType>());
            FilterRareTypes = new HashSet<Cards.RareType>(Enum.GetValues(typeof(Cards.RareType)).Cast<Cards.RareType>());
        }

        public SortStatus Clone()
        {
            var status = new SortStatus()
            {
                SortType = this.SortType,
                OrderType = this.OrderType
            };
            status.FilterYearTypes = new HashSet<YearType>(this.FilterYearTypes);
            status.FilterRareTypes = new HashSet<Cards.RareType>(this.FilterRareTypes);
            return status;
        }
    }
}
