using System.Collections.Generic;

namespace Lorderix
{
    /// <summary>
    /// A card that ViewCards.Collection can filter and sort.
    /// </summary>
    public interface ISortableCard
    {
        UserCard UserCard { get; }

        long GetValue(Structures.ViewCard.CardSortType sortType);

        bool Contained(HashSet<YearType> yearTypes);

        bool Contained(HashSet<Cards.RareType> rareTypes);
    }
}
