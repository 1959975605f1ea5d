/*
 * Reads one of a user's named decks from a dictionary: the deck id, its name, its list of card ids
 * and two timestamps. It then calls AfterInitialize so a subclass can post-process the card list.
 */
using System;
using System.Collections.Generic;

namespace Lorderix
{
	public class UserDeckBase : Entity
	{
		public string UserId { get; private set; }
		public int DeckId { get; private set; }
		public string Name { get; private set; }
		/// <summary>
		/// Filled by GetList&lt;object&gt;, so each card id is held as object. Callers or an
		/// AfterInitialize override must convert the elements before treating them as ints.
		/// </summary>
		public List<object> CardIdsBase { get; private set; }
		public DateTime UpdatedAt { get; private set; }
		public DateTime CreatedAt { get; private set; }

		public override void Initialize(Dictionary<string, object> dictionary)
		{
			UserId = dictionary.GetValue<string>(ValueKey.UserId);
			DeckId = dictionary.GetValue<int>(ValueKey.DeckId);
			Name = dictionary.GetValue<string>(ValueKey.Name);
			CardIdsBase = dictionary.GetList<object>(ValueKey.CardIds);
			UpdatedAt = dictionary.GetValue<DateTime>(ValueKey.UpdatedAt);
			CreatedAt = dictionary.GetValue<DateTime>(ValueKey.CreatedAt);

			AfterInitialize(dictionary);
		}

		protected virtual void AfterInitialize(Dictionary<string, object> dictionary)
		{
		}

		protected static class ValueKey
		{
			public const string UserId = "user_id";
			public const string DeckId = "deck_id";
			public const string Name = "name";
			public const string CardIds = "card_ids";
			public const string UpdatedAt = "updated_at";
			public const string CreatedAt = "created_at";
		}
	}
}
