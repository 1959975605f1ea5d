/*
 * Parses the ranking reward list, the view contents for each key and the border scores, then works
 * out for each reward the best (smallest) rank that earns it. That step walks RankingRewards in
 * list order and uses only the MaxRank of the entry before. It therefore depends on the list
 * arriving sorted by rank.
 */
using System.Linq;
using System.Collections.Generic;

namespace Lorderix.API.Event.Rankings
{
    public sealed class GetRankingRewardsResponse : ServerResponse
    {
        private static class ValueKey
        {
            public const string RankingRewards = "ranking_rewards";
            public const string ViewContentMaps = "view_content_maps";
            public const string BorderScoreMap = "border_score_map";
        }

        public List<EventChapterRankingReward> RankingRewards { get; private set; }
        public Dictionary<int, List<Structures.ViewContent>> ViewContentMaps { get; private set; }
        public Dictionary<int, int> BorderScoreMap { get; private set; }
        public Dictionary<int, int> RankingRewardRankMinMap { get; private set; }   // 報酬ID : その報酬を受け取れる順位の中で最も高い順位 

        protected override void AfterInitialize(Dictionary<string, object> dictionary)
        {
            RankingRewards = Entity.ConvertToList<EventChapterRankingReward>(dictionary.GetValue(ValueKey.RankingRewards));
            // The payload's keys are strings. Each one is parsed with Convert.ToInt32, which
            // throws on a non-numeric key, and each value becomes a ViewContent list.
            ViewContentMaps = dictionary.GetValue<Dictionary<string, object>>(ValueKey.ViewContentMaps)
                .ToDictionary(a => System.Convert.ToInt32(a.Key), a => Entity.ConvertToList<Structures.ViewContent>(a.Value));
            BorderScoreMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.BorderScoreMap).ConvertToDictionary<int, int>();

            RankingRewardRankMinMap = new();
            // Example: rewards with MaxRank 1, 3 and 10 get minimum ranks 1, 2 and 4. A repeated
            // reward Id is overwritten by the later entry, and an empty reward list leaves the map
            // empty.
            for (var i = 0; i < RankingRewards.Count; ++i)
            {
                var currentRewardId = RankingRewards[i].Id;
                if (i == 0)
                {
                    RankingRewardRankMinMap[currentRewardId] = 1;
                }
                else
                {
                    // 昇順に並んでいるとみなす
                    RankingRewardRankMinMap[currentRewardId] = RankingRewards[i - 1].MaxRank + 1;
                }
            }
        }
    }
}
