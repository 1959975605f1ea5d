/*
 * Describes a GET to event/raid_missions/show for one raid mission, named by the owner's user id
 * and the user raid mission id.
 */
namespace Lorderix.API.Events.RaidMissions
{
    public sealed class ShowRequest : ServerRequest
    {
        public ShowRequest(string ownerUserId, string userRaidMissionId)
        {
            // 編集可能パラメーター
            RequestParameter.Set("owner_user_id", ownerUserId);
            // Both strings are set without a null or empty check.
            RequestParameter.Set("user_raid_mission_id", userRaidMissionId);
        }

        public override string RequestPath
        {
            get
            {
                return "event/raid_missions/show";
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
