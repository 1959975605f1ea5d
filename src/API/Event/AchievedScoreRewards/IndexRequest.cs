/*
 * Describes a parameterless GET to event/achieved_score_rewards/. The constructor adds nothing
 * beyond a placeholder comment.
 */
namespace Lorderix.API.Event.AchievedScoreRewards
{
    public sealed class IndexRequest : ServerRequest
    {
        public IndexRequest ()
        {
            // 編集可能パラメーター
        }

        public override string RequestPath
        {
            get
            {
                return "event/achieved_score_rewards/";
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
