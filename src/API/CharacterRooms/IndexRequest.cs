/*
 * Describes a GET request to the character rooms index; the parameterless constructor sends
 * nothing, while the other adds character_id.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class IndexRequest : ServerRequest
    {
        public IndexRequest() { }
        
        public IndexRequest(int characterId)
        {
            RequestParameter.Set("character_id", characterId);
        }
         
        public override string RequestPath { get { return "/character_rooms/"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
