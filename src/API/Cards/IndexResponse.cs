/*
 * Reads a card listing: the cards as ViewCard objects, the ids of cards in all decks, and a
 * maximum save count. Each comes from one fixed key with no presence check, so every key is
 * expected in the response.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Cards
{
	public sealed class IndexResponse : ServerResponse
	{
		public IndexResponse() { }

		public List<ViewCard> Cards { get; private set; }

		public List<int> AllDeckCardIds { get; private set; }

		public int MaxSaveCardCount { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			this.Cards = ConvertToList<ViewCard>(dictionary.GetValue(ValueKey.Cards));
			this.AllDeckCardIds = dictionary.GetList<int>(ValueKey.AllDeckCardIds);
			this.MaxSaveCardCount = dictionary.GetValue<int>(ValueKey.MaxSaveCardCount);
		}

		private static class ValueKey
		{
			public const string Cards = "cards";

			public const string AllDeckCardIds = "all_deck_card_ids";

			public const string MaxSaveCardCount = "max_save_card_count";
		}
	}
}
