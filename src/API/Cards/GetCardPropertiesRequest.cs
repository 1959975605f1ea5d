/*
 * Describes a GET request for one card's properties, identified by the card_id parameter set in
 * the constructor.
 */
namespace Lorderix.API.Cards
{
    public sealed class GetCardPropertiesRequest : ServerRequest
    {
        public GetCardPropertiesRequest(int cardId)
        {
            RequestParameter.Set("card_id", cardId);
        }
         
        public override string RequestPath { get { return "/cards/get_card_properties"; } }
        public override MethodType MethodType { get { return MethodType.GET; } }
    }
}
