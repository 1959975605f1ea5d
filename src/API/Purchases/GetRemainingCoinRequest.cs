/*
 * Builds a GET to /purchase/get_remaining_coin and sets no parameters of its own.
 */
namespace Lorderix.API.Purchases
{
    public class GetRemainingCoinRequest : ServerRequest
    {
        public GetRemainingCoinRequest()
        {
        }

        public override string RequestPath
        {
            get { return "/purchase/get_remaining_coin"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
