/*
 * Describes a GET request for one character's profile in the character rooms API, keyed by the
 * character_id parameter.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class GetCharacterProfileRequest : ServerRequest
    {
        public GetCharacterProfileRequest(int characterId)
        {
            RequestParameter.Set("character_id", characterId);
        }
         
        public override string RequestPath { get { return "/character_rooms/get_character_profile"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
