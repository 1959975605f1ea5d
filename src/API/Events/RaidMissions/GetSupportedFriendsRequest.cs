/*
 * Describes a GET to event/raid_missions/get_supported_friends that passes a list of user id
 * strings as user_ids.
 */
using System.Collections.Generic;

namespace Lorderix.API.Events.RaidMissions
{
    public sealed class GetSupportedFriendsRequest : ServerRequest
    {
        /// <summary>
        /// The list is not checked for null or empty before it is set.
        /// </summary>
        public GetSupportedFriendsRequest(List<string> userIds)
        {
            // 編集可能パラメーター
            RequestParameter.Set("user_ids", userIds);
        }

        public override string RequestPath
        {
            get
            {
                return "event/raid_missions/get_supported_friends";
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
