/*
 * Describes a POST request that uses an item on a character, sending the character id and the item
 * id as character_id and item_id.
 */
namespace Lorderix.API.CharacterRooms
{
    public sealed class UseItemRequest : ServerRequest
    {
        public UseItemRequest(int characterId, int item_id)
        {
            RequestParameter.Set("character_id", characterId);
            RequestParameter.Set("item_id", item_id);
        }
         
        public override string RequestPath { get { return "/character_rooms/use_item"; } }
        public override MethodType MethodType { get { return MethodType.POST; } }
    }
}
