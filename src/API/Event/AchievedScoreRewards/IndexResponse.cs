/*
 * Reads the event score reward screen: the event score and rank, the reward tiers, the reward
 * contents keyed by reward id and the scores already achieved. AfterInitialize fills the five
 * properties in order from the reply. The reward contents arrive as a string-keyed object and are
 * rebuilt with int keys.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.Structures;

namespace Lorderix.API.Event.AchievedScoreRewards {
  public class IndexResponse : ServerResponse {
    #region "ValueKey"
    /// <summary>
    /// サーバーから返却されるデータのキー
    /// </summary>
    private static class ValueKey {
      /// <summary>
      /// イベントスコア
      /// </summary>
      public const string EventScore = "event_score";
      /// <summary>
      /// イベントランク
      /// </summary>
      public const string EventRank = "event_rank";
      public const string AchievedScoreRewards = "achieved_score_rewards";
      public const string RewardIdViewContentMaps = "reward_id_view_content_maps";
      public const string UserAchievedScores = "user_achieved_scores";
    }
    #endregion

    #region "Member Variable"
    public int EventScore { get; private set; }
    public int EventRank { get; private set; }
    public List<EventAchievedScoreReward> AchievedScoreRewards { get; private set; }
    public Dictionary<int, List<ViewContent>> RewardIdViewContentMaps { get; private set; }
    public List<int> UserAchievedScores { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.EventScore = dictionary.GetValue<int>(ValueKey.EventScore);
      this.EventRank = dictionary.GetValue<int>(ValueKey.EventRank);
      this.AchievedScoreRewards = Entity.ConvertToList<EventAchievedScoreReward>(dictionary.GetValue(ValueKey.AchievedScoreRewards));
      // Each key is parsed with Convert.ToInt32 and each value is converted to a ViewContent list,
      // so key "12" becomes 12. A key that is not an integer string makes Convert.ToInt32 throw a
      // FormatException.
      this.RewardIdViewContentMaps =
      dictionary.GetValue<Dictionary<string, object>>(ValueKey.RewardIdViewContentMaps)
      .ToDictionary(a => System.Convert.ToInt32(a.Key), a => Entity.ConvertToList<ViewContent>(a.Value));
      this.UserAchievedScores = dictionary.GetList<int>(ValueKey.UserAchievedScores);
    }
    #endregion
  }
}
