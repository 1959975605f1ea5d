/*
 * Reads an album listing response into typed properties: card id collections, a map from card id
 * to rarity type id, the album list and a take-out card limit. AfterInitialize reads each key
 * named in the nested ValueKey class, so changing a constant changes which key is read.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.API.Albums
{
	public sealed class GetAlbumsByCharacterIdResponse : ServerResponse
	{
		public GetAlbumsByCharacterIdResponse() { }

		public HashSet<int> PartyCardIds { get; private set; }

		public List<int> UserCardIds { get; private set; }

		public Dictionary<int, int> CardIdRareTypeIdMap { get; private set; }

		public List<UserAlbum> Albums { get; private set; }

		public int MaxTakeOutCardCount { get; private set; }

		protected override void AfterInitialize(Dictionary<string, object> dictionary)
		{
			// Party card ids go into a HashSet for constant-time membership checks, and any
			// duplicate ids collapse into one entry.
			this.PartyCardIds = new HashSet<int>(dictionary.GetList<int>(ValueKey.PartyCardIds));
			this.UserCardIds = dictionary.GetList<int>(ValueKey.UserCardIds);
			// Keys arrive as strings, and int.Parse throws on a non-numeric key. The (int) cast is
			// an unboxing cast, so any value that is not a boxed int throws InvalidCastException.
			this.CardIdRareTypeIdMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.CardIdRareTypeIdMap).ToDictionary(x => int.Parse(x.Key), x => (int)x.Value);
			this.Albums = ConvertToList<UserAlbum>(dictionary.GetValue(ValueKey.Albums));
			this.MaxTakeOutCardCount = dictionary.GetValue<int>(ValueKey.MaxTakeOutCardCount);
		}

		private static class ValueKey
		{
			public const string PartyCardIds = "party_card_ids";

			public const string UserCardIds = "user_card_ids";

			public const string CardIdRareTypeIdMap = "card_id_rare_type_id_map";

			public const string Albums = "albums";

			public const string MaxTakeOutCardCount = "max_take_out_card_count";
		}
	}
}
