/*
 * Describes a GET to event/raid_missions/get_active_missions_after with one string id, sent under
 * the plain key id.
 */
namespace Lorderix.API.Events.RaidMissions
{
    public sealed class GetActiveMissionAfterRequest : ServerRequest
    {
        /// <summary>
        /// The id is set even when it is null or empty.
        /// </summary>
        public GetActiveMissionAfterRequest(string id)
        {
            // 編集可能パラメーター
            RequestParameter.Set("id", id);
        }

        public override string RequestPath
        {
            get
            {
                return "event/raid_missions/get_active_missions_after";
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
