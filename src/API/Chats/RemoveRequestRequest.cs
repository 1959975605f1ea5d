namespace Lorderix.API.Chats
{
    public sealed class RemoveRequestRequest : ServerRequest
    {
        public RemoveRequestRequest(ChatResponse response)
        {
            // The room id and response id both come from the response object, so it must not be
            // null.
            RequestParameter.Set("room_id", response.RoomId);
            RequestParameter.Set("response_id", response.Id);
        }
         
        public override string RequestPath { get { return "chats/remove_response"; } }
        public override MethodType MethodType { get { return MethodType.POST; } }
    }
}
