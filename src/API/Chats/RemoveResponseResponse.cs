/*
 * Reads the single chat response removed by the server from the reply's "response" entry and
 * exposes it as Response, converted into a ViewChatResponse through Entity.ConvertTo.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Chats {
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
    public ViewChatResponse Response { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.Response = Entity.ConvertTo<ViewChatResponse>(dictionary.GetValue(RemoveResponseResponse.ValueKey.Response));
    }
  }
}
