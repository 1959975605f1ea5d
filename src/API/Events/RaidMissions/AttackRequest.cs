/*
 * Describes a POST to event/raid_missions/attack. It names a raid mission by owner and mission
 * ids, and sends the deck and cost to use.
 */
namespace Lorderix.API.Events.RaidMissions
{
    public sealed class AttackRequest : ServerRequest
    {
        public AttackRequest(string ownerUserId, string userRaidMissionId, int deckId, int cost)
        {
            // 編集可能パラメーター
            RequestParameter.Set("owner_user_id", ownerUserId);
            // All four parameters are always set. The two string ids are not checked for null or
            // empty.
            RequestParameter.Set("user_raid_mission_id", userRaidMissionId);
            RequestParameter.Set("deck_id", deckId);
            RequestParameter.Set("cost", cost);
        }

        public override string RequestPath
        {
            get
            {
                return "event/raid_missions/attack";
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
