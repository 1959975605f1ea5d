/*
 * Describes a parameterless GET to /items/get_bp_heal_items. The empty constructor sets nothing.
 */
namespace Lorderix.API.Items
{
    public sealed class GetBpHealItemsRequest : ServerRequest
    {
        public GetBpHealItemsRequest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "/items/get_bp_heal_items";
            }
        }

        public override MethodType MethodType
        {
            get
            {
                return MethodType.GET;
            }
        }
    }
}
