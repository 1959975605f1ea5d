/*
 * Builds a POST to /purchase/finish that sends the receipt's OriginalString under the key receipt;
 * a null receipt throws in the constructor.
 */
namespace Lorderix.API.Purchase
{
    public sealed class FinishRequest : ServerRequest
    {
        public FinishRequest( PurchaseReceipt receipt )
        {
            this.RequestParameter.Set( "receipt", receipt.OriginalString );
        }
        public override string RequestPath
        {
            get { return "/purchase/finish"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
