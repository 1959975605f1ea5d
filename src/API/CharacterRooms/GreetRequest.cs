/*
 * Describes a POST request that greets one character, sending only its id under character_id.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class GreetRequest : ServerRequest
    {
        public GreetRequest(int characterId)
        {
            RequestParameter.Set("character_id", characterId);
        }
         
        public override string RequestPath { get { return "/character_rooms/greet"; } }
        public override MethodType MethodType { get { return MethodType.POST; } }
    }
}
