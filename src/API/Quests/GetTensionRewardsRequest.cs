/*
 * Builds a GET to quests/get_tension_rewards for a single stage, sending that stage's id as the
 * integer parameter stage_id.
 */
namespace Lorderix.API.Quests
{
    public sealed class GetTensionRewardsRequest : ServerRequest
    {
        public GetTensionRewardsRequest( int stageId )
        {
            this.RequestParameter.Set( "stage_id", stageId );
        }

        public override string RequestPath
        {
            get { return "quests/get_tension_rewards"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
