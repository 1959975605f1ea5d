/*
 * Describes a GET to /gachas/get_ball_cards_page/ for one page of a gacha's cards, narrowed by the
 * rare type id given.
 */
namespace Lorderix.API.Gachas
{
    public sealed class GetBallCardsPageRequest : ServerRequest
    {
        public GetBallCardsPageRequest(int gachaId, int rareTypeId, int page)
        {
            RequestParameter.Set("gacha_id", gachaId);
            RequestParameter.Set("rare_type_id", rareTypeId);
            // page is sent as given, with no range check.
            RequestParameter.Set("page", page);
        }

        public override string RequestPath
        {
            get
            {
                return "/gachas/get_ball_cards_page/";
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
