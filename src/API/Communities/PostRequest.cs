/*
 * Describes a POST to communities/post that sends either a text message or a stamp id to a
 * community. Both constructors share the same path and method.
 */
using Lorderix.Structures;

namespace Lorderix.API.Communities
{
    public sealed class PostRequest : ServerRequest
    {
        public PostRequest(int communityId, ViewCommunityResponse lastResponse, string message)
        {
            // 編集可能パラメーター
            RequestParameter.Set("community_id", communityId);
            // last_response_id is sent only when a previous response is given. Its value is read
            // from that object's Response.Id, so Response must be non-null.
            if(lastResponse != null)
            {
                RequestParameter.Set("last_response_id", lastResponse.Response.Id);
            }
            RequestParameter.Set("message", message);
        }


        /// <summary>
        /// In the stamp variant, community and last-response handling are the same, but stamp_id
        /// takes the place of message.
        /// </summary>
        public PostRequest(int communityId, ViewCommunityResponse lastResponse, int stamp_id)
        {
            // 編集可能パラメーター
            RequestParameter.Set("community_id", communityId);
            if(lastResponse != null)
            {
                RequestParameter.Set("last_response_id", lastResponse.Response.Id);
            }
            RequestParameter.Set("stamp_id", stamp_id);
        }

        public override string RequestPath
        {
            get
            {
                return "communities/post";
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
