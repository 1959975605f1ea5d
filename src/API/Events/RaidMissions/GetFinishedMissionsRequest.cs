/*
 * Describes a parameterless GET to event/raid_missions/get_finished_missions. The constructor
 * holds only a placeholder comment and adds nothing.
 */
namespace Lorderix.API.Events.RaidMissions
{
    public sealed class GetFinishedMissionsRequest : ServerRequest
    {
        public GetFinishedMissionsRequest ()
        {
            // 編集可能パラメーター
        }

        public override string RequestPath
        {
            get
            {
                return "event/raid_missions/get_finished_missions";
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
