/*
 * Parses the event top screen: the event and its chapters, the player's score and rank, progress
 * toward the next ranking and score rewards, final results for the first half and for the whole
 * event, and status flags and counts. Required values are read directly. The four final-reward
 * entries are read only when their key is present with a non-null value; otherwise they stay null.
 * Chapter membership and the two reward-exists flags are derived from values read earlier in the
 * same method, so those lines must stay after the reads.
 */
using System.Collections.Generic;

namespace Lorderix.API.Event.Tops
{
    public class IndexResponse : ServerResponse
    {
        /// <summary>
        /// Keys looked up in the response dictionary; a value is found only when a constant matches
        /// the payload key exactly.
        /// </summary>
        private static class ValueKey
        {
            public const string Event = "event";
            public const string Chapter = "chapter";
            public const string FirstHalfChapter = "first_half_chapter";
            public const string EventScore = "event_score";
            public const string EventRank = "event_rank";
            public const string NextRankingRewardRank = "next_ranking_reward_rank";
            public const string RemainingScorePtToNextRankingReward = "remaining_score_pt_to_next_ranking_reward";
            public const string NextAchievedScoreReward = "next_achieved_score_reward";
            public const string NextAchievedScoreRewardContent = "next_achieved_score_reward_content";
            public const string RemainingScorePtToNextAchievedScoreReward = "remaining_score_pt_to_next_achieved_score_reward";
            public const string FinalFirstHalfRank = "final_first_half_rank";
            public const string FinalFirstHalfRankingReward = "final_first_half_ranking_reward";
            public const string FinalFirstHalfRankingRewardViewContents = "final_first_half_ranking_reward_view_contents";
            public const string FinalRank = "final_rank";
            public const string FinalRankingReward = "final_ranking_reward";
            public const string FinalRankingRewardViewContents = "final_ranking_reward_view_contents";
            public const string EventEnded = "event_ended";
            public const string EventRewardReceiptEnded = "event_reward_receipt_ended";
            public const string ActiveRaidMissionExists = "active_raid_mission_exists";
            public const string UnreceivedAchievedScoreRewardCount = "unreceived_achieved_score_reward_count";
            public const string LimtedStoryUnlockedUnreadCount = "limted_story_unlocked_unread_count";
            public const string StoryChapterName = "story_chapter_name";
        }

        public global::Lorderix.Event Event { get; private set; }
        public EventChapter Chapter { get; private set; }
        public EventChapter FirstHalfChapter { get; private set; }
        public int EventScore { get; private set; }
        public int EventRank { get; private set; }
        /// <summary>
        /// The rank threshold of the next ranking reward and the score still needed to reach it are
        /// both taken as sent, not computed here.
        /// </summary>
        public int NextRankingRewardRank { get; private set; }
        public int RemainingScorePtToNextRankingReward { get; private set; }
        public EventAchievedScoreReward NextAchievedScoreReward { get; private set; }
        public global::Lorderix.Structures.ViewContent NextAchievedScoreRewardContent { get; private set; }
        public int RemainingScorePtToNextAchievedScoreReward { get; private set; }
        /// <summary>
        /// True only when a current chapter exists and its Id equals the first-half chapter's Id.
        /// </summary>
        public bool InFirstHalfChapter { get; private set; }

        public int FinalFirstHalfRank { get; private set; }
        public EventChapterRankingReward FinalFirstHalfRankingReward { get; private set; }
        public List<global::Lorderix.Structures.ViewContent> FinalFirstHalfRankingRewardViewContents { get; private set; }
        public int FinalRank { get; private set; }
        public EventChapterRankingReward FinalRankingReward { get; private set; }
        public List<global::Lorderix.Structures.ViewContent> FinalRankingRewardViewContents { get; private set; }
        /// <summary>
        /// Derived from the reward objects alone. The matching view-content lists are set
        /// independently, so one can be null while the other is not.
        /// </summary>
        public bool FinalFirstHalfRankingRewardExists { get; private set; }
        public bool FinalRankingRewardExists { get; private set; }
        public bool EventEnded { get; private set; }
        public bool EventRewardReceiptEnded { get; private set; }
        public bool ActiveRaidMissionExists { get; private set; }
        public int UnreceivedAchievedScoreRewardCount { get; private set; }
        public int LimtedStoryUnlockedUnreadCount { get; private set; }
        public string StoryChapterName { get; private set; }

        /// <summary>
        /// Fills the properties in a fixed order, because later derived values read properties
        /// assigned above them.
        /// </summary>
        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            Event = Entity.ConvertTo<global::Lorderix.Event>(dictionary.GetValue(ValueKey.Event));
            Chapter = Entity.ConvertTo<EventChapter>(dictionary.GetValue(ValueKey.Chapter));
            FirstHalfChapter = Entity.ConvertTo<EventChapter>(dictionary.GetValue(ValueKey.FirstHalfChapter));
            EventScore = dictionary.GetValue<int>(ValueKey.EventScore);
            EventRank = dictionary.GetValue<int>(ValueKey.EventRank);
            NextRankingRewardRank = dictionary.GetValue<int>(ValueKey.NextRankingRewardRank);
            RemainingScorePtToNextRankingReward = dictionary.GetValue<int>(ValueKey.RemainingScorePtToNextRankingReward);
            // The next score reward and its display content are converted separately, and nothing
            // here checks that they describe the same reward.
            NextAchievedScoreReward = Entity.ConvertTo<EventAchievedScoreReward>(dictionary.GetValue(ValueKey.NextAchievedScoreReward));
            NextAchievedScoreRewardContent = Entity.ConvertTo<global::Lorderix.Structures.ViewContent>(dictionary.GetValue(ValueKey.NextAchievedScoreRewardContent));
            RemainingScorePtToNextAchievedScoreReward = dictionary.GetValue<int>(ValueKey.RemainingScorePtToNextAchievedScoreReward);

            // The null check on Chapter makes a missing current chapter give false instead of a
            // dereference. FirstHalfChapter is still read whenever Chapter is non-null.
            InFirstHalfChapter = Chapter != null && Chapter.Id == FirstHalfChapter.Id;
            FinalFirstHalfRank = dictionary.GetValue<int>(ValueKey.FinalFirstHalfRank);
            // Checks both that the key exists and that its value is not null, so an absent key and
            // an explicit null both leave FinalFirstHalfRankingReward at null. The same pattern
            // guards the next three optional entries.
            if (dictionary.ContainsKey(ValueKey.FinalFirstHalfRankingReward) && dictionary.GetValue(ValueKey.FinalFirstHalfRankingReward) != null)
            {
                FinalFirstHalfRankingReward = Entity.ConvertTo<EventChapterRankingReward>(dictionary.GetValue(ValueKey.FinalFirstHalfRankingReward));
            }

            if (dictionary.ContainsKey(ValueKey.FinalFirstHalfRankingRewardViewContents) && dictionary.GetValue(ValueKey.FinalFirstHalfRankingRewardViewContents) != null)
            {
                // Converted only when present; otherwise the property stays null rather than
                // empty, so callers must check for null.
                FinalFirstHalfRankingRewardViewContents = Entity.ConvertToList<global::Lorderix.Structures.ViewContent>(dictionary.GetValue(ValueKey.FinalFirstHalfRankingRewardViewContents));
            }

            // Read without a presence check, unlike the reward entries that follow it.
            FinalRank = dictionary.GetValue<int>(ValueKey.FinalRank);
            if (dictionary.ContainsKey(ValueKey.FinalRankingReward) && dictionary.GetValue(ValueKey.FinalRankingReward) != null)
            {
                FinalRankingReward = Entity.ConvertTo<EventChapterRankingReward>(dictionary.GetValue(ValueKey.FinalRankingReward));
            }

            if (dictionary.ContainsKey(ValueKey.FinalRankingRewardViewContents) && dictionary.GetValue(ValueKey.FinalRankingRewardViewContents) != null)
            {
                FinalRankingRewardViewContents = Entity.ConvertToList<global::Lorderix.Structures.ViewContent>(dictionary.GetValue(ValueKey.FinalRankingRewardViewContents));
            }

            // Must come after the conditional reads above. Placed earlier, these lines would test
            // the properties before they are assigned in this call.
            FinalFirstHalfRankingRewardExists = FinalFirstHalfRankingReward != null;
            FinalRankingRewardExists = FinalRankingReward != null;

            // Plain boolean and count values read straight from the payload with no presence
            // check.
            EventEnded = dictionary.GetValue<bool>(ValueKey.EventEnded);
            EventRewardReceiptEnded = dictionary.GetValue<bool>(ValueKey.EventRewardReceiptEnded);
            ActiveRaidMissionExists = dictionary.GetValue<bool>(ValueKey.ActiveRaidMissionExists);
            UnreceivedAchievedScoreRewardCount = dictionary.GetValue<int>(ValueKey.UnreceivedAchievedScoreRewardCount);
            LimtedStoryUnlockedUnreadCount = dictionary.GetValue<int>(ValueKey.LimtedStoryUnlockedUnreadCount);
            StoryChapterName = dictionary.GetValue<string>(ValueKey.StoryChapterName);
        }
    }
}
