/*
 * Holds a card list with a live sort status and a temporary clone of it that is made on first
 * read. The sort dialog edits the clone, Commit makes it live, Reset discards it, and
 * GenerateSortedList always reads the live status. Replace and Remove change the list passed to
 * the constructor in place.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.Structures;

namespace Lorderix.ViewCards
{
    /// <summary>
    /// A card list with its sort and filter state. The sort dialog edits TemporarySortStatus, a copy that Commit keeps and Reset drops.
    /// </summary>
    public class Collection
    {
        private List<ISortableCard> _cards;
        private SortStatus _sortStatus = new SortStatus();
        private SortStatus _temporarySortStatus = null;

        public Collection(List<ISortableCard> cards)
        {
            // Keeps the caller's list itself, not a copy.
            _cards = cards;
        }

        public SortStatus SortStatus
        {
            get
            {
                return _sortStatus;
            }
            set
            {
                _sortStatus = value;
                _temporarySortStatus = null;
            }
        }

        public SortStatus TemporarySortStatus
        {
            get
            {
                // The first read clones the live status, so edits made in the dialog stay off it
                // until Commit.
                if (_temporarySortStatus == null)
                {
                    _temporarySortStatus = _sortStatus.Clone();
                }
                return _temporarySortStatus;
            }
        }

        public ViewCard.CardSortType SortType => _sortStatus.SortType;

        public OrderType OrderType
        {
            get
            {
                return _sortStatus.OrderType;
            }
            set
            {
                // Writes the live status directly; a temporary copy made earlier keeps the old
                // order and replaces this one on Commit.
                _sortStatus.OrderType = value;
            }
        }

        public HashSet<YearType> FilterYearTypes => _sortStatus.FilterYearTypes;
        public HashSet<Cards.RareType> FilterRareTypes => _sortStatus.FilterRareTypes;

        /// <summary>
        /// Cards passing both filters, ordered by the sort type's value; cards with equal values keep their list order.
        /// </summary>
        public List<ISortableCard> GenerateSortedList()
        {
            var filtered = _cards.Where(a => a.Contained(FilterYearTypes) && a.Contained(FilterRareTypes));
            var sortType = SortType;
            if (OrderType == OrderType.Desc)
            {
                return filtered.OrderByDescending(a => a.GetValue(sortType)).ToList();
            }
            return filtered.OrderBy(a => a.GetValue(sortType)).ToList();
        }

        public void Replace(ISortableCard card)
        {
            // Cards match by UserCard.CardId; the first match is replaced in place and keeps its
            // position, otherwise the card is appended.
            var index = _cards.FindIndex(a => a.UserCard.CardId == card.UserCard.CardId);
            if (index >= 0)
            {
                _cards[index] = card;
            }
            else
            {
                _cards.Add(card);
            }
        }

        public void Remove(ICollection<int> cardIds)
        {
            // Every card with a listed id is removed; ids that are not in the list are ignored.
            _cards.RemoveAll(a => cardIds.Contains(a.UserCard.CardId));
        }

        public void Commit()
        {
            if (_temporarySortStatus != null)
            {
                // The copy itself becomes live, so the next TemporarySortStatus read clones it
                // afresh.
                _sortStatus = _temporarySortStatus;
                _temporarySortStatus = null;
            }
        }

        public void Reset()
        {
            _temporarySortStatus = null;
        }
    }
}
