/*
 * Describes a GET request listing the voices that can be played for one character, identified by
 * character_id.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class GetPlayableVoicesRequest : ServerRequest
    {
        public GetPlayableVoicesRequest(int characterId)
        {
            RequestParameter.Set("character_id", characterId);
        }
         
        public override string RequestPath { get { return "/character_rooms/get_playable_voices"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
