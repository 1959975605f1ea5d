/*
 * Response to a take-over by code; it carries and reads no fields of its own.
 */
using System.Collections.Generic;

namespace Lorderix.API.TakeOvers
{
    public sealed class TakeOverWithCodeResponse : ServerResponse
    {
        public TakeOverWithCodeResponse() : base() { }

        protected override void AfterInitialize(Dictionary<string, object> dictionary) {}
    }
}
