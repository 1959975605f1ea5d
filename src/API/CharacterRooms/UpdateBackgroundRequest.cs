/*
 * Describes a POST request that changes the room background; only the given background's Id is
 * read, at construction, and sent as background_id.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class UpdateBackgroundRequest : ServerRequest
    {
        public UpdateBackgroundRequest(CharacterRoomBackground background)
        {
            RequestParameter.Set("background_id", background.Id);
        }

        public override string RequestPath { get { return "/character_rooms/update_background"; } }
        public override MethodType MethodType { get { return MethodType.POST; } }
    }
}
