/*
 * Describes a GET request for the conversation message of one character room, sending the
 * character's id as character_id.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class GetConversationMessageRequest : ServerRequest
    {
        public GetConversationMessageRequest(int characterId)
        {
            RequestParameter.Set("character_id", characterId);
        }
         
        public override string RequestPath { get { return "/character_rooms/get_conversation_message"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
