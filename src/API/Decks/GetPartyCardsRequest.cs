/*
 * Describes a GET to decks/get_party_cards that sends a set of deck card ids under deck_card_ids.
 */
namespace Lorderix.API.Decks
{
    public class GetPartyCardsRequest : ServerRequest
    {
        public GetPartyCardsRequest(int[] deckCardIds)
        {
            // An empty id array is replaced by a one-element string array built from the constant
            // below, so deck_card_ids is never set to an empty array. A null array throws on
            // Length.
            if (deckCardIds.Length == 0)
            {
                const string a = "";
                RequestParameter.Set("deck_card_ids", new string[] { a });
            }
            else
            {
                RequestParameter.Set("deck_card_ids", deckCardIds);
            }
        }

        public override string RequestPath
        {
            get
            {
                return "decks/get_party_cards";
            }
        }

        public override MethodType MethodType
        {
            get
            {
                return MethodType.GET;
            }
        }
    }
}
