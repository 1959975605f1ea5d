/*
 * Describes a GET to decks/get_view_card_battle for one card, whose integer id is sent as card_id
 * with no range check.
 */
namespace Lorderix.API.Decks
{
    public class GetViewCardBattleRequest : ServerRequest
    {
        public GetViewCardBattleRequest(int cardId)
        {
            RequestParameter.Set("card_id", cardId);
        }

        public override string RequestPath
        {
            get
            {
                return "decks/get_view_card_battle";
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
