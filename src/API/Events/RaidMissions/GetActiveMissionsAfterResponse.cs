/*
 * Reads the active raid missions from the reply's "missions" entry, converting each item to a
 * UserEventRaidMissionActiveMission through Entity.ConvertToList. Missions is the only property
 * and is set only in AfterInitialize.
 */
using System.Collections.Generic;

namespace Lorderix.API.Events.RaidMissions {
  /// <summary>
  /// アクティブなミッションを取得するAPIのレスポンス
  /// </summary>
  public class GetActiveMissionsAfterResponse : ServerResponse {

    /// <summary>
    /// サーバー用のデータキー
    /// </summary>
    private static class ValueKey {
      /// <summary>
      /// ミッション
      /// </summary>
      public const string Missions = "missions";
    }

    #region ServerResponse Member
    /// <summary>
    /// ミッション
    /// </summary>
    public List<UserEventRaidMissionActiveMission> Missions { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.Missions = Entity.ConvertToList<UserEventRaidMissionActiveMission>(dictionary.GetValue(ValueKey.Missions));
    }
    #endregion
  }
}
