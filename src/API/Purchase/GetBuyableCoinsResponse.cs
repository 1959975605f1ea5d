/*
 * Parses the coin shop reply: an optional remaining purchasable price, the user's coin holdings
 * and the coins on sale. Setters are protected so subclasses can change the values.
 */
using System.Collections.Generic;
using Lorderix.Purchases;

namespace Lorderix.API.Purchase
{
    public class GetBuyableCoinsResponse : ServerResponse
    {
        private class ValueKey
        {
            public static readonly string RemainingPurchasablePrice = "remaining_purchasable_price";
            public static readonly string UserCoin = "user_coin";
            public static readonly string Coins = "coins";
        }

        public GetBuyableCoinsResponse()
        {
        }

        public int? RemainingPurchasablePrice { get; protected set; }
        public UserCoin UserCoin { get; protected set; }
        public List<Coin> Coins { get; protected set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            // The indexer throws KeyNotFoundException if the key is missing, so the key must
            // always be sent. A null value maps to a null property, which keeps "no value" apart
            // from 0.
            if (dictionary[ValueKey.RemainingPurchasablePrice] != null)
            {
                RemainingPurchasablePrice = dictionary.GetValue<int>(ValueKey.RemainingPurchasablePrice);
            }
            else
            {
                RemainingPurchasablePrice = null;
            }

            UserCoin = Entity.ConvertTo<UserCoin>(dictionary.GetValue(ValueKey.UserCoin));
            Coins = Entity.ConvertToList<Coin>(dictionary.GetValue(ValueKey.Coins));
        }
    }
}
