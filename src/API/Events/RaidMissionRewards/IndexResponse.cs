/*
 * Reads raid mission rewards: the quest missions, plus per-mission tables of raid mission level,
 * raid mission type and reward contents, each keyed by mission id. AfterInitialize converts the
 * list, then turns each string-keyed object into an int-keyed dictionary so a mission's entries
 * can be looked up by its id.
 */
using System.Collections.Generic;
using System.Linq;
using Lorderix.Structures;


namespace Lorderix.API.Events.RaidMissionRewards {
  /// <summary>
  /// レイドミッション報酬一覧のレスポンス
  /// </summary>
  public class IndexResponse : ServerResponse {

    /// <summary>
    /// サーバーのデータキー
    /// </summary>
    private static class ValueKey {
      public const string QuestMissions = "quest_missions";
      public const string MissionIdRaidMissionLevelMap = "mission_id_raid_mission_level_map";
      public const string MissionIdRaidMissionTypeMap = "mission_id_raid_mission_type_map";
      public const string MissionIdRewardViewContentMaps = "mission_id_reward_view_content_maps";
    }

    #region ServerResponse Member
    public List<QuestMission> QuestMissions { get; private set; }
    public Dictionary<int, int> MissionIdRaidMissionLevelMap { get; private set; }
    public Dictionary<int, int> MissionIdRaidMissionTypeMap { get; private set; }
    public Dictionary<int, List<ViewContent>> MissionIdRewardViewContentMaps { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.QuestMissions = Entity.ConvertToList<QuestMission>(dictionary.GetValue(ValueKey.QuestMissions));
      // ConvertToDictionary<int, int> yields int keys and int values for the level table and, on
      // the next line, the type table.
      this.MissionIdRaidMissionLevelMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.MissionIdRaidMissionLevelMap).ConvertToDictionary<int, int>();
      this.MissionIdRaidMissionTypeMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.MissionIdRaidMissionTypeMap).ConvertToDictionary<int, int>();
      // The values in this table are lists, so it is built with ToDictionary: each key passes
      // through Convert.ToInt32 and each value through Entity.ConvertToList<ViewContent>.
      this.MissionIdRewardViewContentMaps =
      dictionary.GetValue<Dictionary<string, object>>(ValueKey.MissionIdRewardViewContentMaps)
      .ToDictionary(a => System.Convert.ToInt32(a.Key), a => Entity.ConvertToList<ViewContent>(a.Value));
    }
    #endregion
  }
}
