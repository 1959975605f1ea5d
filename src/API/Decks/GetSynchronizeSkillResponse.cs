/*
 * Reads one synchronize skill: its name, the leader character's name, and two lists that describe
 * the target cards' characters by id and by name. AfterInitialize sets the two strings with
 * GetValue and the two lists with GetList, each from its own key.
 */
using System.Collections.Generic;

namespace Lorderix.API.Decks {
  /// <summary>
  /// シンクロスキル一覧　一覧API
  /// </summary>
  public class GetSynchronizeSkillResponse : ServerResponse {
    #region ValueKey
    /// <summary>
    /// サーバーから返却されるデータのキー
    /// </summary>
    private static class ValueKey {
      public const string SynchronizeSkillName = "synchronize_skill_name";
      public const string LeaderCharacterName = "leader_character_name";
      public const string SynchronizeCharacterIds = "synchronize_character_ids";
      public const string SynchronizeCharacterNames = "synchronize_character_names";
    }
    #endregion
    
    #region Member Param
    /// <summary>
    /// スキル名
    /// </summary>
    public string SynchronizeSkillName {
      get;
      private set;
    }
    
    /// <summary>
    /// リーダーのキャラクター名
    /// </summary>
    public string LeaderCharacterName {
      get;
      private set;
    }

    /// <summary>
    /// 対象カードのキャラクターIDリスト
    /// </summary>
    public List<int> SynchronizeCharacterIds {
      get;
      private set;
    }

    /// <summary>
    /// 対象カードのキャラクター名称リスト
    /// </summary>
    public List<string> SynchronizeCharacterNames {
      get;
      private set;
    }
    #endregion

    #region "コンストラクタ"
    /// <summary>
    /// Public parameterless constructor that sets nothing, so every property stays null until
    /// AfterInitialize runs.
    /// </summary>
    public GetSynchronizeSkillResponse() {
    }
    #endregion

    #region ServerResponse Member
    /// <summary>
    /// Jsonデータを初期化する際に呼ばれます
    /// </summary>
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.SynchronizeSkillName = dictionary.GetValue<string>(ValueKey.SynchronizeSkillName);
      this.LeaderCharacterName = dictionary.GetValue<string>(ValueKey.LeaderCharacterName);
      // The ids and names come from separate keys, and nothing here checks that they have the same
      // length. Anyone who pairs them by index, as in ids [3, 5] with names [A, B], has to check
      // the lengths first.
      this.SynchronizeCharacterIds = dictionary.GetList<int>(ValueKey.SynchronizeCharacterIds);
      this.SynchronizeCharacterNames = dictionary.GetList<string>(ValueKey.SynchronizeCharacterNames);
    }
    #endregion
  }
}
