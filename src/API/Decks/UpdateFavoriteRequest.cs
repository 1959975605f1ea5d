/*
 * Describes a POST to decks/update_favorite for the deck given by deck_id. Only the id is sent; no
 * on or off flag is added here.
 */
namespace Lorderix.API.Decks
{
    public class UpdateFavoriteRequest : ServerRequest
    {
        public UpdateFavoriteRequest(int deckId)
        {
            RequestParameter.Set("deck_id", deckId);
        }

        public override string RequestPath
        {
            get
            {
                return "decks/update_favorite";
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
