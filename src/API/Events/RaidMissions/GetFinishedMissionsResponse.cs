/*
 * Merges the player's own finished raid missions and friends' finished missions into one list,
 * typed by the shared IFinishedRaidMission interface.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorderix.API.Events.RaidMissions
{
    public class GetFinishedMissionsResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string MyMissions = "my_missions";
            public const string FriendMissions = "friend_missions";
        }

        public List<IFinishedRaidMission> Missions { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            // A new list is made on each call. Own missions are appended first and friend missions
            // after, so every own mission comes before any friend mission.
            this.Missions = new();

            this.Missions.AddRange(
                Entity.ConvertToList<UserEventRaidMissionFinishedMyMission>(dictionary.GetValue(ValueKey.MyMissions))
                    .Select(x => (IFinishedRaidMission)x));
            this.Missions.AddRange(
                Entity.ConvertToList<UserEventRaidMissionFinishedFriendMission>(dictionary.GetValue(ValueKey.FriendMissions))
                    .Select(x => (IFinishedRaidMission)x));
        }
    }
}
