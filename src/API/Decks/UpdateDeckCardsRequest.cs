/*
 * Describes a POST that saves a deck's card slots. While in the tutorial it goes to a tutorial
 * path instead.
 */
using System.Linq;

namespace Lorderix.API.Decks
{
    public class UpdateDeckCardsRequest : ServerRequest
    {
        public UpdateDeckCardsRequest(int deckId, int?[] cardIds)
        {
            RequestParameter.Set("deck_id", deckId);
            // Empty slots become a fixed placeholder string and set ids become their decimal text,
            // so slot count and order are kept.
            RequestParameter.Set("card_ids", cardIds.Select(a => ((a != null) ? a.ToString() : "")).ToArray<string>());
        }

        public override string RequestPath
        {
            get
            {
                // This is checked on every read of the path, not at construction, and it needs the
                // shared user to be set.
                if (UserService.SharedInstance.User.GameStatus.IsTutorial())
                {
                    return "tutorials/update_deck_cards";
                }
                return "decks/update_deck_cards";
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
