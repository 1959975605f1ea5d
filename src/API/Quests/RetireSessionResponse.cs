/*
 * Represents the reply to retiring a quest session and reads no fields from its payload.
 */
using System.Collections.Generic;

namespace Lorderix.API.Quests
{
    public sealed class RetireSessionResponse : ServerResponse
    {
        public RetireSessionResponse()
        {
        }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
        }
    }
}
