/*
 * Reads the outcome of attacking a raid mission as three objects: the mission's view, the battle's
 * raid mission state and the mission result. AfterInitialize converts each one from its own entry
 * through Entity.ConvertTo. The three reads are independent, so their order does not matter.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Events.RaidMissions {
  /// <summary>
  /// レイドミッションを攻撃するAPIのレスポンス
  /// </summary>
  public class AttackResponse : ServerResponse {

    /// <summary>
    /// サーバー用のデータキー
    /// </summary>
    private static class ValueKey {
      /// <summary>
      /// イベントレイドミッション
      /// </summary>
      public const string Mission = "mission";
      /// <summary>
      /// バトルレイドミッション
      /// </summary>
      public const string BattleRaidMission = "battle_raid_mission";
      /// <summary>
      /// バトル結果
      /// </summary>
      public const string MissionResult = "mission_result";
    }

    #region ServerResponse Member
    /// <summary>
    /// イベントレイドミッション
    /// </summary>
    public ViewRaidMission Mission { get; private set; }
    /// <summary>
    /// バトルレイドミッション
    /// </summary>
    public BattleRaidMission BattleRaidMission { get; private set; }
    /// <summary>
    /// バトル結果
    /// </summary>
    public MissionResult MissionResult { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.Mission = Entity.ConvertTo<ViewRaidMission>(dictionary.GetValue(ValueKey.Mission));
      // The key "battle_raid_mission" is converted to the type of the same name, while the
      // "mission" entry above becomes a ViewRaidMission.
      this.BattleRaidMission = Entity.ConvertTo<BattleRaidMission>(dictionary.GetValue(ValueKey.BattleRaidMission));
      this.MissionResult = Entity.ConvertTo<MissionResult>(dictionary.GetValue(ValueKey.MissionResult));
    }
    #endregion
  }
}
