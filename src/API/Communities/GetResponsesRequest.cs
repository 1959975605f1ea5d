/*
 * Describes a GET to communities/get_responses for one community, optionally narrowed by before
 * and after strings.
 */
namespace Lorderix.API.Communities
{
    public sealed class GetResponsesRequest : ServerRequest
    {
        public GetResponsesRequest(int communityId, string before = null, string after = null)
        {
            // 編集可能パラメーター
            RequestParameter.Set("community_id", communityId);

            // before and after are added only when non-null and non-empty, so null or "" leaves
            // them out, and both may be sent together.
            if(!string.IsNullOrEmpty(before))
            {
                RequestParameter.Set("before", before);
            }

            if(!string.IsNullOrEmpty(after))
            {
                RequestParameter.Set("after", after);
            }
        }

        public override string RequestPath
        {
            get
            {
                return "communities/get_responses";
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
