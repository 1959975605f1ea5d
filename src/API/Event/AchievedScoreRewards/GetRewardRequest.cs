/*
 * Describes a POST to event/achieved_score_rewards/get_reward that sends the integer score_pt
 * passed in. No range or sign check is made before it is set.
 */
namespace Lorderix.API.Event.AchievedScoreRewards
{
    public sealed class GetRewardRequest : ServerRequest
    {
        public GetRewardRequest(int score_pt)
        {
            RequestParameter.Set("score_pt", score_pt);
        }
        

        public override string RequestPath
        {
            get
            {
                return "event/achieved_score_rewards/get_reward";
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
