/*
 * Describes a GET to communities/get_last_responses that passes a caller-supplied list of
 * community ids under the key community_ids.
 */
using System.Collections.Generic;

namespace Lorderix.API.Communities
{
    public sealed class GetLastResponsesRequest : ServerRequest
    {
        /// <summary>
        /// The list is not checked for null or empty before it is set.
        /// </summary>
        public GetLastResponsesRequest(List<int> communityIds)
        {
            // 編集可能パラメーター
            RequestParameter.Set("community_ids", communityIds);
        }

        public override string RequestPath
        {
            get
            {
                return "communities/get_last_responses";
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
