/*
 * Describes a POST to event/raid_missions/give_up for one user raid mission. The mission is
 * identified by the string sent as user_raid_mission_id.
 */
namespace Lorderix.API.Events.RaidMissions
{
    public sealed class GiveUpRequest : ServerRequest
    {
        /// <summary>
        /// The id is not checked for null or empty.
        /// </summary>
        public GiveUpRequest (string userRaidMissionId)
        {
            // 編集可能パラメーター
            RequestParameter.Set("user_raid_mission_id", userRaidMissionId);
        }

        public override string RequestPath
        {
            get
            {
                return "event/raid_missions/give_up";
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
