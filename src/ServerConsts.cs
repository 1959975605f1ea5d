/*
 * Game-wide values, mostly public mutable statics with defaults, plus lookups that turn guts and
 * tension rates into ranks by counting thresholds.
 */
using GameKit;
using System;
using System.Linq;

namespace Lorderix
{
    public static class ServerConsts
    {
        /// <summary>
        /// No default; AppApplication reads its Value when setting up assets, so it must be
        /// assigned first.
        /// </summary>
        public static long? AssetBundleVersion;
        public static TimeSpan HealStInterval = TimeSpan.FromMinutes(5);
        public static TimeSpan HealBpInterval = TimeSpan.FromMinutes(30);
        public static int MaxBpCount = 5;
        public static int RequireCardCountToBeSpecial = 12;
        
        public static string WebResourceBaseURL = "http://assets.example/";
        public static string WebVoiceResourceBaseURL = "http://assets.example/";
        
        public static string StRecoverNotificationMessage = "hoge";
        public static string StRecoverNotificationTitle = "hoge";
        
        public static string BpRecoverNotificationMessage = "fuga";
        public static string BpRecoverNotificationTitle = "fuga";
        
        public static string PvpPtRecoverNotificationMessage = "piyo";
        public static string PvpPtRecoverNotificationTitle = "piyo";
        
        public static TimeSpan UserPresentTtl = new TimeSpan(30, 0, 0, 0);
        
        public static int QuestStaminaMax = 100;
        public static int QuestTensionMax = 100;
        public static int QuestCharacterScoreMax = 100;
        
        public static TimeSpan ApplicationTimeoutIntervalDefault = TimeSpan.FromSeconds(600);
        /// <summary>
        /// Starts at 600 seconds, ten minutes; AppApplication relaunches after a longer pause.
        /// </summary>
        public static TimeSpan ApplicationTimeoutInterval = ApplicationTimeoutIntervalDefault;

        private static readonly float[] GutsThresholds = {0, 24, 49, 50, 75, 99, float.MaxValue};
        
        public static readonly int GutsRankMax = GutsThresholds.Length - 1;

        /// <summary>
        /// Counts thresholds strictly below the rate: 30 gives 2, 50 gives 3 because 50 is not
        /// above 50, 100 gives 6; negative rates and NaN give 0, and float.MaxValue caps finite
        /// rates at GutsRankMax.
        /// </summary>
        public static int GetGutsRank(float gutsRate)
        {
            return GutsThresholds.Count(a => gutsRate > a);
        }

        private static readonly float[] TensionThresholds = {0, 49, 89, 99, float.MaxValue};
        public static readonly int TensionRankMax = TensionThresholds.Length - 1;

        /// <summary>
        /// Same counting rule: 90 gives 3, 99 gives 3, 100 gives TensionRankMax, 4.
        /// </summary>
        public static int GetTensionRank(float tensionRate)
        {
            return TensionThresholds.Count(a => tensionRate > a);
        }
    }
}
