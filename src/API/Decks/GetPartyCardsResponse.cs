/*
 * Reads a party's card list together with the current advantage: the favoured year type, the card
 * ability names tied to it and the time it changes. AfterInitialize fills the four stored values
 * from the reply. AdvantageYearType is computed on each read by casting the stored id to the
 * YearType enum, so it only means something after initialization.
 */
using System.Collections.Generic;
using Lorderix.Structures;
using System;

namespace Lorderix.API.Decks {
  /// <summary>
  /// パーティーのカード一覧を取得するレスポンス
  /// </summary>
  public class GetPartyCardsResponse : ServerResponse {

    /// <summary>
    /// サーバーの返答用キー
    /// </summary>
    private static class ValueKey {
      public const string ViewCards = "view_cards";
      public const string AdvantageYearTypeId = "advantage_year_type_id";
      public const string AdvantageCardAbilityNames = "advantage_card_ability_names";
      public const string AdvantageWillChangeTime = "advantage_will_change_time";
    }

    #region Protected MemberVariable
    /// <summary>
    /// カード一覧
    /// </summary>
    public List<ViewCardAdvantage> ViewCards {
      get;
      private set;
    }
    /// <summary>
    /// 有利属性のID
    /// </summary>
    public int AdvantageYearTypeId {
      get;
      private set;
    }
    /// <summary>
    /// 有利属性のカードの能力名
    /// </summary>
    public List<string> AdvantageCardAbilityNames {
      get;
      private set;
    }
    /// <summary>
    /// 有利属性が変わる時刻
    /// </summary>
    public DateTime AdvantageWillChangeTime {
      get;
      private set;
    }
    #endregion

    #region ServerResponse Member
    /// <summary>
    /// Jsonデータを初期化する際に呼ばれます
    /// </summary>
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.ViewCards = Entity.ConvertToList<ViewCardAdvantage>(dictionary.GetValue(ValueKey.ViewCards));
      // Kept as a raw int so that AdvantageYearType below can cast it on demand.
      this.AdvantageYearTypeId = dictionary.GetValue<int>(ValueKey.AdvantageYearTypeId);
      this.AdvantageCardAbilityNames = dictionary.GetList<string>(ValueKey.AdvantageCardAbilityNames);
      this.AdvantageWillChangeTime = dictionary.GetValue<System.DateTime>(ValueKey.AdvantageWillChangeTime);
    }
    #endregion
    #region Property

    /// <summary>
    /// 有利属性
    /// </summary>
    public YearType AdvantageYearType {
      get {
        // The cast does no range check: an id with no matching YearType member still yields that
        // number as an enum value, so 99 becomes (YearType)99.
        return (YearType)this.AdvantageYearTypeId;
      }
    }
    #endregion
  }
}
