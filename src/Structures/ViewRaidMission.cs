/*
 * Models one raid mission for display. It holds the user's mission progress, the event mission and
 * quest mission records, status flags, the maximum HP, the mission type, the time left before
 * expiry, and optional reward contents. Remaining HP and whether the mission has been attacked are
 * computed on each read from the per-user damage map in UserRaidMission.
 */
using System.Collections.Generic;
using System.Linq;
using GameKit;

namespace Lorderix.Structures
{
    public class ViewRaidMission : Entity
    {
        private static class ValueKey
        {
            public const string UserRaidMission = "user_raid_mission";
            public const string RaidMission = "raid_mission";
            public const string Mission = "mission";
            public const string Expired = "expired";
            public const string Active = "active";
            public const string MaxHp = "max_hp";
            public const string RaidMissionTypeId = "raid_mission_type_id";
            public const string RemainingSecondToExpiredAt = "remaining_second_to_expired_at";
            public const string Contents = "view_contents";
        }

        public UserEventRaidMission UserRaidMission { get; private set; }
        public EventRaidMission RaidMission { get; private set; }
        public QuestMission Mission { get; private set; }
        public bool Expired { get; private set; }
        public bool Active { get; private set; }
        public int MaxHp { get; private set; }
        /// <summary>
        /// Remaining HP is MaxHp minus the sum of all users' damage, never going below 0. For
        /// example, MaxHp 1000 with damage of 300 and 500 gives 200, while total damage of 1200
        /// gives 0.
        /// </summary>
        public int Hp { get { return System.Math.Max(MaxHp - UserRaidMission.UserDamageMap.Values.Sum(), 0); } }
        /// <summary>
        /// The mission counts as attacked as soon as the damage map has any entry, even one with
        /// zero damage.
        /// </summary>
        public bool Attacked { get { return UserRaidMission.UserDamageMap.Any(); } }
        public RaidMissionType RaidMissionType { get; private set; }
        public int RemainingSecondsToExpiredAt { get; private set; }
        public List<ViewContent> RewardContents { get; private set; }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            UserRaidMission = ConvertTo<UserEventRaidMission>(dictionary.GetValue(ValueKey.UserRaidMission));
            RaidMission = ConvertTo<EventRaidMission>(dictionary.GetValue(ValueKey.RaidMission));
            Mission = ConvertTo<QuestMission>(dictionary.GetValue(ValueKey.Mission));
            Expired = dictionary.GetValue<bool>(ValueKey.Expired);
            Active = dictionary.GetValue<bool>(ValueKey.Active);
            MaxHp = dictionary.GetValue<int>(ValueKey.MaxHp);
            // The raw integer type id is cast to the enum as is, so an id with no named member
            // still produces a value of that number.
            this.RaidMissionType = (RaidMissionType)dictionary.GetValue<int>(ValueKey.RaidMissionTypeId);
            RemainingSecondsToExpiredAt = dictionary.GetValue<int>(ValueKey.RemainingSecondToExpiredAt);
            // Reward contents are converted only when the key exists with a non-null value.
            // Otherwise RewardContents stays null rather than becoming an empty list.
            if (dictionary.ContainsKey(ValueKey.Contents) && dictionary.GetValue(ValueKey.Contents) != null)
            {
                RewardContents = ConvertToList<ViewContent>(dictionary.GetValue(ValueKey.Contents));
            }
        }
    }
}
