/*
 * Response to healing with an item; it reads no fields of its own.
 */
using System.Collections.Generic;

namespace Lorderix.API.Users
{
    public sealed class HealByItemResponse : ServerResponse
    {
        public HealByItemResponse() : base() { }

        protected override void AfterInitialize(Dictionary<string, object> dictionary) { }
    }
}
