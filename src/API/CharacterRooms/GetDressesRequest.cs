/*
 * Describes a GET request for the dresses available to one character, identified by the
 * character_id parameter.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class GetDressesRequest : ServerRequest
    {
        public GetDressesRequest(int characterId)
        {
            RequestParameter.Set("character_id", characterId);
        }
         
        public override string RequestPath { get { return "/character_rooms/get_dresses"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
