/*
 * Describes a POST request that limit-breaks a card by consuming an item, sending use_count,
 * card_id and item_id together.
 */
namespace Lorderix.API.Cards
{
    public sealed class LimitBreakByItemRequest : ServerRequest
    {
        public LimitBreakByItemRequest(int useCount, int cardId, int itemId)
        {
            RequestParameter.Set("use_count", useCount);
            RequestParameter.Set("card_id", cardId);
            RequestParameter.Set("item_id", itemId);
        }
         
        public override string RequestPath { get { return "/cards/limit_break_by_item"; } }
        public override MethodType MethodType { get { return MethodType.POST; } }
    }
}
