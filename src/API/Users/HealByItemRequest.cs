/*
 * Builds a POST to /users/heal_by_item that names the item by item_id and the number of uses by
 * use_count.
 */
namespace Lorderix.API.Users
{
    public sealed class HealByItemRequest : ServerRequest
    {
        public HealByItemRequest( int itemId, int useCount )
        {
            this.RequestParameter.Set( "item_id", itemId );
            this.RequestParameter.Set( "use_count", useCount );
        }

        public override string RequestPath
        {
            get { return "/users/heal_by_item"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
