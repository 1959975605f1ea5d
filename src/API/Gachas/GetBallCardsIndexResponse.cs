/*
 * Parses a page of a gacha's card list, together with the gacha's name, its odds per rarity and
 * the last page index. Cards arrive as a list. The picked-up flags arrive as a separate map keyed
 * by card id strings, and each key is joined back to its card object. The rarity reported for the
 * whole response comes from the first card.
 */
using System;
using System.Collections.Generic;
using Lorderix.Cards;
using Lorderix.Structures;
using System.Linq;

namespace Lorderix.API.Gachas
{
	public sealed class GetBallCardsIndexResponse : ServerResponse
	{
	    public Dictionary<Structures.ViewCardMaster, bool> CardPickedupMap { get; private set; }
	    public int LastPageIndex { get; private set; }
	    public Dictionary<RareType, float> RareProbabilityMap { get; private set; }
	    public string GachaName { get; private set; }

	    public RareType RareType { get; private set; }

	    protected override void AfterInitialize(Dictionary<string, object> dictionary)
	    {
	        var cards = Entity.ConvertToList<Structures.ViewCardMaster>(dictionary.GetValue(ValueKey.Cards));
	        // Example: the entry "12" → true becomes (the card whose Card.Id is 12, true). Single
	        // throws if no card, or more than one card, has that id. bool.Parse accepts only
	        // "True" or "False" text, in any letter case.
	        CardPickedupMap = dictionary
	            .GetValue<Dictionary<string, object>>(ValueKey.CardIdPickedupMap)
	            .ToDictionary(x => cards.Single(y => y.Card.Id == int.Parse(x.Key)), x => bool.Parse(x.Value.ToString()));
	        LastPageIndex = dictionary.GetValue<int>(ValueKey.LastPageIndex);
	        // Each string key is parsed as an int and cast to RareType. Values go through
	        // Convert.ToSingle, so a boxed 0.25 becomes 0.25f.
	        RareProbabilityMap = dictionary
	            .GetValue<Dictionary<string, object>>(ValueKey.RareProbabilityMap)
	            .ToDictionary(a => (RareType) (int.Parse(a.Key)), a => Convert.ToSingle(a.Value));
	        GachaName = dictionary.GetValue<string>(ValueKey.GachaName);
	        // First throws on an empty card list, so this response needs at least one card.
	        RareType = cards.First().Card.RareType;
	    }

	    private static class ValueKey
	    {
	        public const string Cards = "cards";
	        public const string CardIdPickedupMap = "card_id_pickedup_map";
	        public const string LastPageIndex = "last_page_index";
	        public const string RareProbabilityMap = "rare_probability_map";
	        public const string GachaName = "gacha_name";
	    }
	}
}
