/*
 * Describes a POST to mixer_gachas/exchange/ that sends a list of card ids as card_ids. The list
 * is not checked for null or empty.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.MixerGachas
{
    public class ExchangeRequest : ServerRequest
    {
        public ExchangeRequest(List<int> cardIds)
        {
            RequestParameter.Set("card_ids", cardIds);
        }
        public override string RequestPath
        {
            get
            {
                return "mixer_gachas/exchange/";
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
