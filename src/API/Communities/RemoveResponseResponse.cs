/*
 * Reads the one community response removed by the server from the reply's "response" entry and
 * converts it to a ViewCommunityResponse through Entity.ConvertTo. It mirrors the chat version,
 * which yields a ViewChatResponse instead.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Communities {
  /// <summary>
  /// レスポンス削除のレスポンス
  /// </summary>
  public sealed class RemoveResponseResponse : Lorderix.API.ServerResponse {

    private class ValueKey {
      public const string Response = "response";
    }

    /// <summary>
    /// 削除されたレスポンス
    /// </summary>
    /// <value>削除されたレスポンス</value>
    public ViewCommunityResponse Response { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.Response = Entity.ConvertTo<ViewCommunityResponse>(dictionary.GetValue(RemoveResponseResponse.ValueKey.Response));
    }
  }
}
