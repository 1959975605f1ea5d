/*
 * Reads the limited card list and four lookup tables keyed by card id: skill name, skill
 * description, synchronize skill name and character name. AfterInitialize converts the card list
 * through Entity.ConvertToList. It then rebuilds each table from a string-keyed object into a
 * Dictionary<int, string>, so callers look up text by a card's integer id.
 */
using System.Collections.Generic;
using Lorderix.Structures;
using System.Linq;
using System;

namespace Lorderix.API.Event.LimitedCards {
  /// <summary>
  /// 限定カード一覧のレスポンス
  /// </summary>
  public class IndexResponse : ServerResponse {

    /// <summary>
    /// サーバーのデータキー
    /// </summary>
    private static class ValueKey {
      /// <summary>
      /// カード一覧
      /// </summary>
      public const string Cards = "cards";
      public const string CardIdSkillNameMap = "card_id_skill_name_map";
      public const string CardIdSkillDescriptionMap = "card_id_skill_description_map";
      public const string CardIdSynchronizeSkillNameMap = "card_id_synchronize_skill_name_map";
      public const string CardIdCharacterNameMap = "card_id_character_name_map";
    }

    #region ServerResponse Member
    /// <summary>
    /// カード一覧
    /// </summary>
    public List<ViewCardMaster> Cards { get; private set; }
    /// <summary>
    /// カードID スキル名のマップ
    /// </summary>
    public Dictionary<int, string> CardIdSkillNameMap { get; private set; }
    /// <summary>
    /// カードID スキル説明のマップ
    /// </summary>
    public Dictionary<int, string> CardIdSkillDescriptionMap { get; private set; }
    /// <summary>
    /// カードID シンクロスキル名のマップ
    /// </summary>
    public Dictionary<int, string> CardIdSynchronizeSkillNameMap { get; private set; }
    /// <summary>
    /// カードid　とカードキャラクター名称マップ
    /// </summary>
    public Dictionary<int, string> CardIdCharacterNameMap { get; private set; }

    /// <summary>
    /// Jsonデータを初期化する際に呼ばれます
    /// </summary>
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.Cards = Entity.ConvertToList<ViewCardMaster>(dictionary.GetValue(ValueKey.Cards));
      // Each key goes through Convert.ToInt32 and each value through Convert.ToString, so {"101":
      // "Slash"} becomes {101: "Slash"}. A non-numeric key throws a FormatException, and a null
      // value becomes an empty string.
      this.CardIdSkillNameMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.CardIdSkillNameMap).ToDictionary(a => Convert.ToInt32(a.Key), a => Convert.ToString(a.Value));
      this.CardIdSkillDescriptionMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.CardIdSkillDescriptionMap).ToDictionary(a => Convert.ToInt32(a.Key), a => Convert.ToString(a.Value));
      this.CardIdSynchronizeSkillNameMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.CardIdSynchronizeSkillNameMap).ToDictionary(a => Convert.ToInt32(a.Key), a => Convert.ToString(a.Value));
      // These tables are built with LINQ ToDictionary rather than ConvertToDictionary. The four
      // lines differ only in the key they read, so a new table follows the same pattern.
      this.CardIdCharacterNameMap = dictionary.GetValue<Dictionary<string, object>>(ValueKey.CardIdCharacterNameMap).ToDictionary(a => Convert.ToInt32(a.Key), a => Convert.ToString(a.Value));
    }
    #endregion
  }
}
