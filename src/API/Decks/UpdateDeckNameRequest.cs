/*
 * Describes a POST to decks/update_deck_name that gives the deck named by deck_id the new name
 * string.
 */
namespace Lorderix.API.Decks
{
    public class UpdateDeckNameRequest : ServerRequest
    {
        public UpdateDeckNameRequest(int deckId, string name)
        {
            RequestParameter.Set("deck_id", deckId);
            // name is sent with no length, null or empty check.
            RequestParameter.Set("name", name);
        }

        public override string RequestPath
        {
            get
            {
                return "decks/update_deck_name";
            }
        }

        public override MethodType MethodType
        {
            get
            {
                return MethodType.POST;
            }
        }
    }
}
