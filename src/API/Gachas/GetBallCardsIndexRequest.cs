/*
 * Describes a GET to /gachas/get_ball_cards_index/ for one gacha, whose integer id is sent as
 * gacha_id with no range check.
 */
namespace Lorderix.API.Gachas
{
    public sealed class GetBallCardsIndexRequest : ServerRequest
    {
        public GetBallCardsIndexRequest(int gachaId)
        {
            RequestParameter.Set("gacha_id", gachaId);
        }

        public override string RequestPath
        {
            get
            {
                return "/gachas/get_ball_cards_index/";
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
