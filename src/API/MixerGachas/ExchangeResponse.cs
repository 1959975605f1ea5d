/*
 * Reads the exchange payload into a gacha result and a user modification. Entity.ConvertTo
 * converts each from its own key, and neither conversion depends on the other, so their order does
 * not matter.
 */
using System.Collections.Generic;
using Lorderix.Gachas;

namespace Lorderix.API.MixerGachas
{
    public class ExchangeResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string GachaResult = "gacha_result";
            public const string UserModification = "user_modification";
        }

        public ExchangeResponse()
        {
        }

        public Result GachaResult { get; private set; }
        public UserModification UserModification { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            // Result is the type from the Lorderix.Gachas namespace.
            GachaResult = Entity.ConvertTo<Result>(dictionary.GetValue(ValueKey.GachaResult));
            // Read from a separate key from the gacha result, so a payload may carry either object
            // independently.
            UserModification = Entity.ConvertTo<UserModification>(dictionary.GetValue(ValueKey.UserModification));
        }
    }
}
