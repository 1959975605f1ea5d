/*
 * Response to healing BP with credit; it reads no fields of its own.
 */
using System.Collections.Generic;

namespace Lorderix.API.Users
{
    public sealed class HealBpByCreditResponse : ServerResponse
    {
        public HealBpByCreditResponse() : base() { }

        protected override void AfterInitialize(Dictionary<string, object> dictionary) { }
    }
}
