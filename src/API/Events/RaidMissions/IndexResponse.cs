/*
 * Reads the active raid mission list from the missions key into Missions. Unlike the
 * finished-missions response, it does no merging and no interface cast.
 */
using System.Collections.Generic;

namespace Lorderix.API.Events.RaidMissions
{
    public class IndexResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string Missions = "missions";
        }

        public List<UserEventRaidMissionActiveMission> Missions { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            this.Missions = Entity.ConvertToList<UserEventRaidMissionActiveMission>(dictionary.GetValue(ValueKey.Missions));
        }
    }
}
