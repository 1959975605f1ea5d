/*
 * Describes a GET request for the chat index with one other user, identified by target_user_id.
 */
namespace Lorderix.API.Chats
{
    public sealed class IndexRequest : ServerRequest
    {
        public IndexRequest(string targetUserId)
        {
            RequestParameter.Set("target_user_id", targetUserId);
        }
         
        public override string RequestPath { get { return "chats/"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
