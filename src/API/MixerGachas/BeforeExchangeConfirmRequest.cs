/*
 * Describes a GET to mixer_gachas/before_exchange_confirm/ that passes a list of card ids. It uses
 * the same card_ids key as the exchange request, but as a GET.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.MixerGachas
{
    public class BeforeExchangeConfirmRequest : ServerRequest
    {
        public BeforeExchangeConfirmRequest(List<int> cardIds)
        {
            // The list is not checked for null or empty.
            RequestParameter.Set("card_ids", cardIds);
        }

        public override string RequestPath
        {
            get
            {
                return "mixer_gachas/before_exchange_confirm/";
            }
        }

        public override MethodType MethodType
        {
            get
            {
                return MethodType.GET;
            }
        }
    }
}
