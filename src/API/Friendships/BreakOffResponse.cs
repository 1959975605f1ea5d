/*
 * No fields of its own; AfterInitialize reads nothing from the response dictionary.
 */
using System.Collections.Generic;

namespace Lorderix.API.Friendships
{
    public sealed class BreakOffResponse : ServerResponse
    {
        protected override void AfterInitialize(Dictionary<string, object> dictionary) { }
    }
}
