/*
 * Score reward claim reply; its empty AfterInitialize reads no field from the dictionary.
 */
using System.Collections.Generic;

namespace Lorderix.API.Event.AchievedScoreRewards {
  /// @summary スコア達成報酬受け取りのレスポンス
  public class GetRewardResponse : ServerResponse {
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
    }
  }
}
