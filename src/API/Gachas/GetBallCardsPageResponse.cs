/*
 * Parses a later page of a gacha's card list. It reads the cards, a map from card id strings to
 * picked-up flags that is joined back to the card objects, and the last page index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix.Structures;

namespace Lorderix.API.Gachas
{
	public sealed class GetBallCardsPageResponse : ServerResponse
	{
	    public Dictionary<ViewCardMaster, bool> CardPickedupMap { get; private set; }
	    public int LastPageIndex { get; private set; }

	    protected override void AfterInitialize(Dictionary<string, object> dictionary)
	    {
	        var cards = Entity.ConvertToList<ViewCardMaster>(dictionary.GetValue(ValueKey.Cards));
	        // Each id key must match exactly one card's Card.Id or Single throws. Each value is
	        // turned into text and then parsed as a bool.
	        CardPickedupMap = dictionary
	            .GetValue<Dictionary<string,object>>(ValueKey.CardIdPickedupMap)
	            .ToDictionary(x => cards.Single(y => y.Card.Id == int.Parse(x.Key)), x => bool.Parse(x.Value.ToString()));
	        LastPageIndex = dictionary.GetValue<int>(ValueKey.LastPageIndex);
	    }

	    private static class ValueKey
	    {
	        public const string Cards = "cards";
	        public const string CardIdPickedupMap = "card_id_pickedup_map";
	        public const string LastPageIndex = "last_page_index";
	    }
	}
}
