/*
 * Describes a GET request for chat messages with another user, sending target_user_id.
 */
using Lorderix.Structures;

namespace Lorderix.API.Chats
{
    public sealed class GetMessagesRequest : ServerRequest
    {
        public GetMessagesRequest(string targetUserId, ViewChatResponse lastResponse = null)
        {
            RequestParameter.Set("target_user_id", targetUserId);
            // A null lastResponse, the default, leaves last_response_id out; otherwise the Id of
            // its inner Response is sent.
            if (lastResponse != null)
            {
                RequestParameter.Set("last_response_id", lastResponse.Response.Id);
            }
        }
         
        public override string RequestPath { get { return "chats/get_messages"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
