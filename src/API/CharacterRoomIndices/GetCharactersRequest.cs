/*
 * Describes a parameterless GET request listing characters for the character room index endpoint.
 */
namespace Lorderix.API.CharacterRoomIndices
{
    public sealed class GetCharactersRequest : ServerRequest
    {
        public GetCharactersRequest() {}
         
        public override string RequestPath { get { return "/character_room_indices/get_characters"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
