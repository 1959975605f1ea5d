/*
 * Pairs an achievement with a user's progress toward it. The nested achievement and content go
 * through ConvertTo, and the two counters decide Cleared.
 */
namespace Lorderix.Structures
{
    public class ViewAchievement : Entity
    {
        private static class ValueKey
        {
            public const string Achievement = "achievement";
            public const string ProgressValue = "progress_value";
            public const string ConditionValue = "condition_value";
            public const string ClearedNow = "cleared_now";
            public const string Content = "content";
        }

        public Achievement Achievement { get; private set; }
        public int ProgressValue { get; private set; }
        public int ConditionValue { get; private set; }
        /// <summary>
        /// ClearedNow is taken as sent and is separate from Cleared, which is recomputed from the
        /// counters.
        /// </summary>
        public bool ClearedNow { get; private set; }
        public ViewContent Content { get; private set; }

        /// <summary>
        /// True once progress reaches the condition. For example, progress 5 of condition 5 is
        /// cleared and 4 of 5 is not, and a condition of 0 always counts as cleared when progress
        /// is non-negative.
        /// </summary>
        public bool Cleared => (ProgressValue >= ConditionValue);

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            Achievement = ConvertTo<Achievement>(dictionary.GetValue(ValueKey.Achievement));
            ProgressValue = dictionary.GetValue<int>(ValueKey.ProgressValue);
            ConditionValue = dictionary.GetValue<int>(ValueKey.ConditionValue);
            ClearedNow = dictionary.GetValue<bool>(ValueKey.ClearedNow);
            Content = ConvertTo<ViewContent>(dictionary.GetValue(ValueKey.Content));
        }
    }
}
