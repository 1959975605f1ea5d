/*
 * Reads the deck list from the reply's "view_decks" entry, converting each item to a ViewDeck
 * through Entity.ConvertToList. ViewDecks is the only value set, and its private setter means only
 * AfterInitialize sets it.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Decks {
  /// @summary デッキリストのレスポンス
  public class IndexResponse : ServerResponse {
    #region "ValueKey"
    /// <summary>
    /// サーバーから返却されるデータのキー
    /// </summary>
    private static class ValueKey {
      /// <summary>
      /// デッキ
      /// </summary>
      public const string ViewDecks = "view_decks";
    }
    #endregion

    #region "Server Response Member"
    /// @summary デッキリスト
    public List<ViewDeck> ViewDecks {
      get;
      private set;
    }
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.ViewDecks = Entity.ConvertToList<ViewDeck>(dictionary.GetValue(ValueKey.ViewDecks));
    }
    #endregion
  }
}
