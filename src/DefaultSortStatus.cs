/*
 * Persists the sort settings of several card lists as integers through PrefUtil, with one key pair
 * per list, and rebuilds them on demand. Each getter builds a fresh SortStatus from the stored
 * values or from defaults, and each setter writes both parts back. Changes made to a returned
 * SortStatus are lost until it is assigned to the property again.
 */
using GameKit;
using Lorderix.ViewCards;

namespace Lorderix
{
    /// <summary>
    /// カードソートの打ち切りステータス
    /// </summary>
    public sealed class DefaultSortStatus : SingletonInstance<DefaultSortStatus>
    {
        public ViewCards.SortStatus CardListSortStatus
        {
            get
            {
                // When nothing is stored, the list sorts by LightMix in descending order. The
                // stored ints are cast back to the enums as they are.
                return new SortStatus()
                {
                    SortType = (Structures.ViewCard.CardSortType)PrefUtil.GetInt(ValueKey.CardListSortType, (int)Structures.ViewCard.CardSortType.LightMix), 
                    OrderType = (OrderType)PrefUtil.GetInt(ValueKey.CardListOrderType, (int)OrderType.Desc)
                }; 
            }
            set
            {
                PrefUtil.SetInt(ValueKey.CardListSortType, (int)value.SortType);
                PrefUtil.SetInt(ValueKey.CardListOrderType, (int)value.OrderType);
            }
        }
        public ViewCards.SortStatus DeckCardListSortStatus
        {
            get
            {
                return new SortStatus()
                {
                    SortType = (Structures.ViewCard.CardSortType)PrefUtil.GetInt(ValueKey.DeckCardListSortType, (int)Structures.ViewCard.CardSortType.LightMix), 
                    OrderType = (OrderType)PrefUtil.GetInt(ValueKey.DeckCardListOrderType, (int)OrderType.Desc)
                }; 
            }
            set
            {
                PrefUtil.SetInt(ValueKey.DeckCardListSortType, (int)value.SortType);
                PrefUtil.SetInt(ValueKey.DeckCardListOrderType, (int)value.OrderType);
            }
        }
        public ViewCards.SortStatus MixerGachaCardListSortStatus
        {
            get
            {
                // Unlike the card and deck lists, this list defaults to ascending order.
                return new SortStatus()
                {
                    SortType = (Structures.ViewCard.CardSortType)PrefUtil.GetInt(ValueKey.MixerGachaCardListSortType, (int)Structures.ViewCard.CardSortType.LightMix), 
                    OrderType = (OrderType)PrefUtil.GetInt(ValueKey.MixerGachaCardListOrderType, (int)OrderType.Asc)
                }; 
            }
            set
            {
                PrefUtil.SetInt(ValueKey.MixerGachaCardListSortType, (int)value.SortType);
                PrefUtil.SetInt(ValueKey.MixerGachaCardListOrderType, (int)value.OrderType);
            }
        }
        /// <summary>
        /// The album list stores only an order, which defaults to Desc, and has no stored sort
        /// type.
        /// </summary>
        public OrderType AlbumCardListOrderType
        {
            get
            {
                return (OrderType)PrefUtil.GetInt(ValueKey.AlbumCardListOrderType, (int)OrderType.Desc); 
            }
            set
            {
                PrefUtil.SetInt(ValueKey.AlbumCardListOrderType, (int)value);
            }
        }

        public void ToggleAlbumCardListOrderType()
        {
            // Reads the stored order and writes the opposite back. Desc becomes Asc, and any other
            // value, Asc included, becomes Desc.
            AlbumCardListOrderType = this.AlbumCardListOrderType == OrderType.Desc ? OrderType.Asc : OrderType.Desc;
        }

        /// <summary>
        /// There is one preference key per setting. Renaming a key makes earlier saved values
        /// unreachable, so that list falls back to its default.
        /// </summary>
        private static class ValueKey
        {
            public const string CardListSortType = "card_list/sort_type";
            public const string CardListOrderType = "card_list/order_type";
            public const string DeckCardListSortType = "deck_card_list/sort_type";
            public const string DeckCardListOrderType = "deck_card_list/order_type";
            public const string MixerGachaCardListSortType = "mixer_gacha_card_list/sort_type";
            public const string MixerGachaCardListOrderType = "mixer_gacha_card_list/order_type";
            public const string AlbumCardListOrderType = "album_card_list/order_type";
        }
    }
}
