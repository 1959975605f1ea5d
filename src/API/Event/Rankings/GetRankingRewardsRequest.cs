/*
 * Describes a GET to /event/rankings/get_ranking_rewards. The caller's bool, which picks the first
 * half or not, is sent as first_half.
 */
namespace Lorderix.API.Event.Rankings
{
    public sealed class GetRankingRewardsRequest : ServerRequest
    {
        public GetRankingRewardsRequest(bool isFirstHalf)
        {
            RequestParameter.Set("first_half", isFirstHalf);
        }

        public override string RequestPath
        {
            get
            {
                return "/event/rankings/get_ranking_rewards";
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
