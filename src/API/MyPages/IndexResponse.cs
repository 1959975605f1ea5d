/*
 * Parses the my-page payload: counters, banners, the character with its room background and dress,
 * optional room messages, progress values and a greeting timer. Optional entries are tested for
 * null before conversion and otherwise stay null. The remaining-seconds value is turned into an
 * absolute local time when the response is parsed.
 */
using Lorderix.LoginBonuses;
using System.Collections.Generic;
using Lorderix.Structures;
using System;
using System.Linq;

namespace Lorderix.API.MyPages
{
    public sealed class IndexResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string LoginBonusResult = "login_bonus_result";
            public const string UnreadInfoCount = "unread_info_count";
            public const string PresentCount = "present_count";
            public const string UnlockableAchievementCount = "unlockable_achievement_count";
            public const string Banners = "banners";
            public const string Character = "character";
            public const string Background = "background";
            public const string Dress = "dress";
            public const string Message = "message";
            public const string BeforeMessages = "before_messages";
            public const string AfterMessages = "after_messages";
            public const string UserRequiredExpToNextLevel = "user_required_exp_to_next_level";
            public const string ImpressionPt = "impression_pt";
            public const string Live2dPositionY = "live2d_position_y";
            public const string HasActiveRaidMission = "has_active_raid_mission";
            public const string EventJoinable = "event_joinable";
            public const string RemainingSecondsToGreetable = "remaining_second_to_greetable";
        }

        public IndexResponse()
        {
        }

        public Result LoginBonusResult { get; private set; }
        public int PresentCount { get; private set; }
        public int UnreadInfoCount { get; private set; }
        public int UnlockableAchievementCount { get; private set; }
        public List<ViewBanner> Banners { get; private set; }
        public Character Character { get; private set; }
        public CharacterRoomBackground Background { get; private set; }
        public CharacterRoomDress Dress { get; private set; }
        public CharacterRoomMessage Message { get; private set; }
        public List<CharacterRoomMessage> BeforeMessages { get; private set; }
        public List<CharacterRoomMessage> AfterMessages { get; private set; }
        public int UserRequiredExpToNextLevel { get; private set; }
        public int ImpressionPt { get; private set; }
        public float Live2dPositionY { get; private set; }
        public bool HasActiveRaidMission { get; private set; }
        public bool EventJoinable { get; private set; }
        public DateTime NextGreetableTime { get; private set; }

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            // A login bonus result is present only on some calls, so when its key yields null the
            // property is left null rather than converted.
            if (dictionary.GetValue(ValueKey.LoginBonusResult) != null)
                LoginBonusResult = Entity.ConvertTo<Result>(dictionary.GetValue(ValueKey.LoginBonusResult));

            PresentCount = dictionary.GetValue<int>(ValueKey.PresentCount);
            UnreadInfoCount = dictionary.GetValue<int>(ValueKey.UnreadInfoCount);
            UnlockableAchievementCount = dictionary.GetValue<int>(ValueKey.UnlockableAchievementCount);
            // Banners are sorted by their Banner's OrderNum. OrderBy is stable, so banners with
            // equal OrderNum keep the server's order, and a banner whose Banner is null throws
            // here.
            Banners = Entity.ConvertToList<ViewBanner>(dictionary.GetValue(ValueKey.Banners)).OrderBy(a => a.Banner.OrderNum).ToList();

            // Character, background and dress are converted with no null check, unlike the message
            // fields below.
            Character = Entity.ConvertTo<Character>(dictionary.GetValue(ValueKey.Character));
            Background = Entity.ConvertTo<CharacterRoomBackground>(dictionary.GetValue(ValueKey.Background));
            Dress = Entity.ConvertTo<CharacterRoomDress>(dictionary.GetValue(ValueKey.Dress));

            // Before and after message lists, like the single message, stay null when absent, so
            // callers must test for null instead of an empty list.
            if (dictionary.GetValue(ValueKey.BeforeMessages) != null)
                BeforeMessages = Entity.ConvertToList<CharacterRoomMessage>(dictionary.GetValue(ValueKey.BeforeMessages));

            if (dictionary.GetValue(ValueKey.AfterMessages) != null)
                AfterMessages = Entity.ConvertToList<CharacterRoomMessage>(dictionary.GetValue(ValueKey.AfterMessages));

            if (dictionary.GetValue(ValueKey.Message) != null)
                Message = Entity.ConvertTo<CharacterRoomMessage>(dictionary.GetValue(ValueKey.Message));

            UserRequiredExpToNextLevel = dictionary.GetValue<int>(ValueKey.UserRequiredExpToNextLevel);
            ImpressionPt = dictionary.GetValue<int>(ValueKey.ImpressionPt);
            Live2dPositionY = dictionary.GetValue<float>(ValueKey.Live2dPositionY);
            HasActiveRaidMission = dictionary.GetValue<bool>(ValueKey.HasActiveRaidMission);
            EventJoinable = dictionary.GetValue<bool>(ValueKey.EventJoinable);

            // Converted with the local clock at parse time, e.g. 90 seconds parsed at 12:00:00
            // gives 12:01:30. A later recomputation starts again from the then-current time, not
            // from this one.
            NextGreetableTime = DateTime.Now.AddSeconds(dictionary.GetValue<int>(ValueKey.RemainingSecondsToGreetable));
        }
    }
}
