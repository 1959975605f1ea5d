/*
 * Describes a POST to communities/remove_response that names one response by its string id within
 * the community given by the integer id.
 */
namespace Lorderix.API.Communities
{
    public sealed class RemoveResponseRequest : ServerRequest
    {
        public RemoveResponseRequest(int communityId, string responseId )
        {
            // 編集可能パラメーター
            RequestParameter.Set("community_id", communityId);
            // responseId is set with no null or empty check.
            RequestParameter.Set("response_id", responseId);
        }

        public override string RequestPath
        {
            get
            {
                return "communities/remove_response";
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
