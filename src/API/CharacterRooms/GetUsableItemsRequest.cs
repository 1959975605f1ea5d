/*
 * Describes a parameterless GET request listing the items that can be used in character rooms.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class GetUsableItemsRequest : ServerRequest
    {
        public GetUsableItemsRequest() {}
         
        public override string RequestPath { get { return "/character_rooms/get_usable_items"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
