/*
 * Unfollow reply with no payload; the empty AfterInitialize reads nothing from the dictionary.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Communities {
  /// <summary>
  /// フォロー解除のレスポンス
  /// </summary>
  public sealed class UnfollowResponse : Lorderix.API.ServerResponse {

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
    }
  }
}
