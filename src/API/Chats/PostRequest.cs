/*
 * Describes a POST request that posts to a chat with another user, either a text message or a
 * stamp, chosen by which constructor is used.
 */
using Lorderix.Structures;

namespace Lorderix.API.Chats
{
    public sealed class PostRequest : ServerRequest
    {
        /// <summary>
        /// Text form: sends target_user_id and message, and adds last_response_id only when a
        /// previous response is given.
        /// </summary>
        public PostRequest(string targetUserId, ViewChatResponse lastResponse, string message)
        {
            RequestParameter.Set("target_user_id", targetUserId);
            RequestParameter.Set("message", message);
            if (lastResponse != null)
            {
                RequestParameter.Set("last_response_id", lastResponse.Response.Id);
            }
        }
        
        /// <summary>
        /// Stamp form: same as the text form, but sends stamp_id in place of message.
        /// </summary>
        public PostRequest(string targetUserId, ViewChatResponse lastResponse, int stampId)
        {
            RequestParameter.Set("target_user_id", targetUserId);
            RequestParameter.Set("stamp_id", stampId);
            if (lastResponse != null)
            {
                RequestParameter.Set("last_response_id", lastResponse.Response.Id);
            }
        }

        public override string RequestPath { get { return "chats/post"; } }
        public override MethodType MethodType { get { return MethodType.POST; } }
    }
}
