/*
 * Parses a card-listing payload into a ViewCard list, a maximum card count, a list of deck card
 * ids and a maximum exchange card count, all read in one pass with no cross-checks between them.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.MixerGachas
{
    public class GetCardsResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string ViewCardsLessThanMR = "view_cards_less_than_mr";
            public const string MaxCardCount = "max_card_count";
            public const string DeckCardIds = "deck_card_ids";
            public const string MaxExchangeCardCount = "max_exchange_card_count";
        }

        public GetCardsResponse()
        {
        }

        public List<ViewCard> ViewCardsLessThanMR { get; private set; }
        public int MaxCardCount { get; private set; }
        public List<int> DeckCardIds { get; private set; }
        public int MaxExchangeCardCount { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            ViewCardsLessThanMR = Entity.ConvertToList<ViewCard>(dictionary.GetValue(ValueKey.ViewCardsLessThanMR));
            MaxCardCount = dictionary.GetValue<int>(ValueKey.MaxCardCount);
            // Deck ids are read with GetList<int> rather than Entity conversion, so they stay bare
            // integers instead of entities.
            DeckCardIds = dictionary.GetList<int>(ValueKey.DeckCardIds);
            MaxExchangeCardCount = dictionary.GetValue<int>(ValueKey.MaxExchangeCardCount);
        }
    }
}
