/*
 * Reads a recommended deck from the reply's "view_cards" entry, converting each card into a
 * ViewCardBattle through Entity.ConvertToList. GetPartyCardsResponse reads the same key name but
 * converts to ViewCardAdvantage, so the two lists are not interchangeable.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Decks {
  /// <summary>
  /// 推奨デッキ一覧
  /// </summary>
  public class GetRecommendedDeckResponse : ServerResponse {

    #region ValueKey
    /// <summary>
    /// サーバーから返却されるデータのキー
    /// </summary>
    private static class ValueKey {
      /// <summary>
      /// カード
      /// </summary>
      public const string ViewCards = "view_cards";
    }
    #endregion

    #region ServerResponse Member
    /// <summary>
    /// 推奨デッキ一覧
    /// </summary>
    public List<ViewCardBattle> ViewCards { get; private set; }
    /// <summary>
    /// Jsonデータを初期化する際に呼ばれます
    /// </summary>
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.ViewCards = Entity.ConvertToList<ViewCardBattle>(dictionary.GetValue(ValueKey.ViewCards));
    }
    #endregion
  }
}
