/*
 * Holds the outcome of a quest, delivered as a dictionary, and fills its properties in Initialize.
 * Some keys are read unconditionally, others only when present, and some only when present and
 * non-null. Absent optional parts stay null or zero, and callers must check for that before use.
 */
using System.Collections.Generic;
using GameKit;

namespace Lorderix
{
    public class QuestResult : Entity
    {
        public UserModification UserModification { get; private set; }
        public UserClearedQuestStage UserClearedQuestStage { get; private set; }
        public List<Structures.ViewQuestTask> Tasks { get; private set; }
        public List<Structures.ViewContent> TensionRewardContents { get; private set; }
        public List<Structures.ViewContent> DropItemContents { get; private set; }
        public int ImpressionPt { get; private set; }
        public bool FirstClear { get; private set; }
        public Structures.ViewContent FirstClearContent { get; private set; }
        public string IosAchievementId { get; private set; }
        public string AndroidAchievementId { get; private set; }
        public float AchievementProgress { get; private set; }
        public List<int> ClearedNowTaskIds { get; private set; }

        public override void Initialize(Dictionary<string, object> dictionary)
        {
            // user_modification is read without a presence check, so the response is expected to
            // supply it. What ConvertTo yields for a missing value is decided by Entity.
            UserModification = Entity.ConvertTo<UserModification>(dictionary.GetValue(ValueKey.UserModification));
            if(dictionary.ContainsKey(ValueKey.UserClearedQuestStage))
            {
                UserClearedQuestStage = Entity.ConvertTo<UserClearedQuestStage>(dictionary.GetValue(ValueKey.UserClearedQuestStage));
            }
            // Unlike the reward lists, Tasks is converted whenever the key exists, with no null
            // check on its value.
            if(dictionary.ContainsKey(ValueKey.Tasks))
            {
                Tasks = Entity.ConvertToList<Structures.ViewQuestTask>(dictionary.GetValue(ValueKey.Tasks));
            }

            // A key that is present with a null value is skipped, so TensionRewardContents stays
            // null, exactly as when the key is absent.
            if(dictionary.ContainsKey(ValueKey.TensionRewardContents)
                && dictionary.GetValue(ValueKey.TensionRewardContents) != null) //nullは許容しない
            {
                TensionRewardContents = Entity.ConvertToList<Structures.ViewContent>(dictionary.GetValue(ValueKey.TensionRewardContents));
            }
            if(dictionary.ContainsKey(ValueKey.DropItemContents)
                && dictionary.GetValue(ValueKey.DropItemContents) != null) //nullは許容しない
            {
                DropItemContents = Entity.ConvertToList<Structures.ViewContent>(dictionary.GetValue(ValueKey.DropItemContents));
            }
            
            // FirstClearContent is filled independently of FirstClear, so a true FirstClear does
            // not guarantee content here.
            if(dictionary.ContainsKey(ValueKey.FirstClearContent)
                && dictionary.GetValue(ValueKey.FirstClearContent) != null) 
            {
                FirstClearContent = Entity.ConvertTo<Structures.ViewContent>(dictionary.GetValue(ValueKey.FirstClearContent));
            }

            // These three values are read without presence checks. Their values for a missing key
            // depend on GetValue and GetList.
            ImpressionPt = dictionary.GetValue<int>(ValueKey.ImpressionPt);
            FirstClear = dictionary.GetValue<bool>(ValueKey.FirstClear);
            ClearedNowTaskIds = dictionary.GetList<int>(ValueKey.ClearedNowTaskIds);

            // The achievement fields are optional. When they are absent, both ids stay null and
            // AchievementProgress stays 0.
            if (dictionary.ContainsKey(ValueKey.IosAchievementId))
            {
                IosAchievementId = dictionary.GetValue<string>(ValueKey.IosAchievementId);
            }
            if (dictionary.ContainsKey(ValueKey.AndroidAchievementId))
            {
                AndroidAchievementId = dictionary.GetValue<string>(ValueKey.AndroidAchievementId);
            }
            if (dictionary.ContainsKey(ValueKey.AchievementProgress))
            {
                AchievementProgress = dictionary.GetValue<float>(ValueKey.AchievementProgress);
            }
        }

        /// <summary>
        /// Keys expected in the quest result dictionary.
        /// </summary>
        private static class ValueKey
        {
            public const string UserModification = "user_modification";
            public const string UserClearedQuestStage = "user_cleared_quest_stage";
            public const string Tasks = "tasks";
            public const string TensionRewardContents = "tension_reward_contents";
            public const string DropItemContents = "drop_item_contents";
            public const string ImpressionPt = "impression_pt";
            public const string FirstClear = "first_clear";
            public const string FirstClearContent = "first_clear_content";
            public const string IosAchievementId = "ios_achievement_id";
            public const string AndroidAchievementId = "android_achievement_id";
            public const string AchievementProgress = "achievement_progress";
            public const string ClearedNowTaskIds = "cleared_now_task_ids";
        }
    }
}
