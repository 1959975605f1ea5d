/*
 * Represents a purchase failure reply and reads no fields from its payload.
 */
using System.Collections.Generic;
using Lorderix.Purchases;

namespace Lorderix.API.Purchase
{
    public sealed class FailedResponse : ServerResponse
    {
        public FailedResponse()
        {
        }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
        }
    }
}
