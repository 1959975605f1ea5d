/*
 * Describes a POST request that removes several cards from the party, sending the id array under
 * card_ids.
 */
namespace Lorderix.API.Cards
{
    public sealed class UnjoinPartyRequest : ServerRequest
    {
        public UnjoinPartyRequest(int[] cardIds)
        {
            RequestParameter.Set("card_ids", cardIds);
        }
         
        public override string RequestPath { get { return "/cards/unjoin_party"; } }
        public override MethodType MethodType { get { return MethodType.POST; } }
    }
}
