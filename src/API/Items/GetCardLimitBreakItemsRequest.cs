/*
 * Describes a GET to /items/get_card_limit_break_items for one card, whose integer id is sent as
 * target_card_id with no range check.
 */
namespace Lorderix.API.Items
{
    public sealed class GetCardLimitBreakItemsRequest : ServerRequest
    {
        public GetCardLimitBreakItemsRequest(int targetCardId)
        {
            RequestParameter.Set("target_card_id", targetCardId);
        }

        public override string RequestPath
        {
            get
            {
                return "/items/get_card_limit_break_items";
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
