/*
 * Turns a server reply dictionary into a chat response list, a message length limit and the last
 * chat response. AfterInitialize, the ServerResponse hook overridden here, reads each entry by its
 * ValueKey. LastResponse is derived from Responses, so it must be set after that list is filled.
 */
using System.Collections.Generic;
using Lorderix.Structures;
using System.Linq;

namespace Lorderix.API.Chats {
  /// @summary チャットレスポンス一覧のレスポンス
  public class IndexResponse : Lorderix.API.ServerResponse {

    private class ValueKey {
      public const string Responses = "responses";
      public const string MaxMessageLength = "max_message_length";
    }

    /// <summary>
    /// チャットレスポンス一覧
    /// </summary>
    /// <value>チャットレスポンス一覧</value>
    public List<ViewChatResponse> Responses { get; private set; }


    /// <summary>
    /// メッセージの最大長さ
    /// </summary>
    /// <value>メッセージの最大長さ</value>
    public int MaxMessageLength { get; private set; }

    /// <summary>
    /// 最後の発言
    /// </summary>
    /// <value>The last response.</value>
    public ViewChatResponse LastResponse { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.Responses = Entity.ConvertToList<ViewChatResponse>(dictionary.GetValue(IndexResponse.ValueKey.Responses));
      this.MaxMessageLength = dictionary.GetValue<int>(IndexResponse.ValueKey.MaxMessageLength);
      // With an empty list, LastResponse stays null, because Last() would throw on an empty
      // sequence.
      if(this.Responses.Count > 0) {
        this.LastResponse = this.Responses.Last();
      }
    }
  }
}
