/*
 * Describes a POST request that puts a dress on a character, sending the character id and only the
 * Id of the given dress object.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class UpdateDressRequest : ServerRequest
    {
        public UpdateDressRequest(int characterId, CharacterRoomDress dress)
        {
            RequestParameter.Set("character_id", characterId);
            RequestParameter.Set("dress_id", dress.Id);
        }

        public override string RequestPath { get { return "/character_rooms/update_dress"; } }
        public override MethodType MethodType { get { return MethodType.POST; } }
    }
}
