/*
 * Follow reply that carries no data; its AfterInitialize is empty, so nothing is read from the
 * dictionary.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Communities {
  /// <summary>
  /// フォローのレスポンス
  /// </summary>
  public sealed class FollowResponse : Lorderix.API.ServerResponse {

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
    }
  }
}
