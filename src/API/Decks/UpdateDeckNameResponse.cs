/*
 * Deck name change reply without data; AfterInitialize is empty, so no dictionary entry is read.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Decks {
  /// @summary デッキ名称変更のレスポンス
  public class UpdateDeckNameResponse : ServerResponse {
    #region "Server Response Member"

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
    }
    #endregion
  }
}
