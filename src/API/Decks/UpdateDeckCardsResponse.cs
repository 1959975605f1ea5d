/*
 * Deck card update reply with no payload; the empty AfterInitialize reads nothing from the
 * dictionary.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Decks {
  /// @summary デッキカード更新のレスポンス
  public class UpdateDeckCardsResponse : ServerResponse {
    #region "Server Response Member"

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
    }
    #endregion
  }
}
