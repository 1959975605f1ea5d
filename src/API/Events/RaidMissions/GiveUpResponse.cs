/*
 * Carries no fields of its own; AfterInitialize reads nothing from the response.
 */
using System.Collections.Generic;

namespace Lorderix.API.Events.RaidMissions
{
    public class GiveUpResponse : ServerResponse
    {
        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            // Do nothing
        }
    }
}
