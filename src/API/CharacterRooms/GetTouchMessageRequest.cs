/*
 * Describes a GET request for the message shown when a character is touched, sending the character
 * id, the touched part as a string and the touch count.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class GetTouchMessageRequest : ServerRequest
    {
        public GetTouchMessageRequest(int characterId, string part, int touchCount)
        {
            RequestParameter.Set("character_id", characterId);
            RequestParameter.Set("part", part);
            RequestParameter.Set("touch_count", touchCount);
        }
         
        public override string RequestPath { get { return "/character_rooms/get_touch_message"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
