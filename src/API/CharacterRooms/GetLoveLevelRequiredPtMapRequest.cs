/*
 * Describes a GET request for the map of points required per love level of one character, sent
 * with character_id.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class GetLoveLevelRequiredPtMapRequest : ServerRequest
    {
        public GetLoveLevelRequiredPtMapRequest(int characterId)
        {
            RequestParameter.Set("character_id", characterId);
        }
         
        public override string RequestPath { get { return "/character_rooms/get_love_level_required_pt_map"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
