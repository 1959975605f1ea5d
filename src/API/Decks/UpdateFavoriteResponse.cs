/*
 * Favorite registration reply with no payload; the empty AfterInitialize takes nothing from the
 * dictionary.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Decks {
  /// @summary お気に入り登録のレスポンス
  public class UpdateFavoriteResponse : ServerResponse {
    #region "Server Response Member"
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
    }
    #endregion
  }
}
