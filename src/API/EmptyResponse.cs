/*
 * Reply type for calls that return no data; AfterInitialize reads nothing.
 */
using System.Collections.Generic;

namespace Lorderix.API {
  /// @summary データを持たないレスポンス
  public class EmptyResponse : ServerResponse {
    protected override void AfterInitialize(Dictionary<string, object> data) {
    }
  }
}
