/*
 * Describes a parameterless GET to events/raid_mission_rewards/. The constructor holds only a
 * placeholder comment and sets nothing.
 */
namespace Lorderix.API.Events.RaidMissionRewards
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
                return "events/raid_mission_rewards/";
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
