/*
 * Parses two integer coin balances, purchased and not purchased, each from its own key. Setters
 * are protected so subclasses can change them.
 */
using System.Collections.Generic;

namespace Lorderix.API.Purchases
{
    public class GetRemainingCoinResponse : ServerResponse
    {
        private class ValueKey
        {
            public static readonly string PurchaseCoin = "purchase_coin";
            public static readonly string NotPurchaseCoin = "not_purchase_coin";
        }

        public GetRemainingCoinResponse()
        {
        }

        public int PurchaseCoin { get; protected set; }
        public int NotPurchaseCoin { get; protected set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            PurchaseCoin = dictionary.GetValue<int>(ValueKey.PurchaseCoin);
            NotPurchaseCoin = dictionary.GetValue<int>(ValueKey.NotPurchaseCoin);
        }
    }
}
