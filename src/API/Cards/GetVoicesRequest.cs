/*
 * Describes a GET request for the voices of one card, sent with its id as card_id.
 */
namespace Lorderix.API.Cards
{
    public class GetVoicesRequest : ServerRequest
    {
        public GetVoicesRequest(int cardId)
        {
            RequestParameter.Set("card_id", cardId);
        }
    
        public override string RequestPath { get { return "cards/get_voices"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
