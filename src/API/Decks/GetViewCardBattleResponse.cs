/*
 * Reads a single card's battle view from the reply's "card" entry into ViewCard, converted through
 * Entity.ConvertTo. The property name ViewCard and the key "card" differ, so renaming either one
 * must keep them paired through ValueKey.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Decks {
  /// @summary カード情報のレスポンス
  public class GetViewCardBattleResponse : ServerResponse {

    #region "ValueKey"
    /// <summary>
    /// サーバーから返却されるデータのキー
    /// </summary>
    private static class ValueKey {
      /// <summary>
      /// カード
      /// </summary>
      public const string ViewCard = "card";
    }
    #endregion

    #region "ServerResponse Member"
    /// @summary カード情報
    public ViewCardBattle ViewCard {
      get;
      private set;
    }
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.ViewCard = Entity.ConvertTo<ViewCardBattle>(dictionary.GetValue(ValueKey.ViewCard));
    }
    #endregion
  }
}
