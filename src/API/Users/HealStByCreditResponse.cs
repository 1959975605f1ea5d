/*
 * Response to healing ST with credit; it reads no fields of its own.
 */
using System.Collections.Generic;

namespace Lorderix.API.Users
{
    public sealed class HealStByCreditResponse : ServerResponse
    {
        public HealStByCreditResponse() : base() { }

        protected override void AfterInitialize(Dictionary<string, object> dictionary) { }
    }
}
