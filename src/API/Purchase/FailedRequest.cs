/*
 * Describes a POST to /purchase/failed that reports a purchase result. It sends the result's type
 * as an int, its Parameter under message, and whether the purchase was canceled.
 */
using Lorderix.Structures;

namespace Lorderix.API.Purchase
{
    public sealed class FailedRequest : ServerRequest
        {
        public FailedRequest(PurchaseResult result)
            {
                RequestParameter.Set("type", (int)result.Type);
            RequestParameter.Set("message", result.Parameter);
                RequestParameter.Set("canceled", result.IsCanceled);
                // receipt is added only when the result has one, and the receipt's OriginalString
                // is what is sent.
                if (result.Receipt != null)
                {
                    RequestParameter.Set("receipt", result.Receipt.OriginalString);
                }
            }

        public override string RequestPath
            {
                get
                {
                    return "/purchase/failed";
                }
            }

        public override MethodType MethodType
            {
                get
                {
                return MethodType.POST;
                }
            }
        }
    }
