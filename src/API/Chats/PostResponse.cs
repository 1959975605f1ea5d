/*
 * Extends GetMessagesResponse with the last posted chat response: the base override fills
 * Responses first, then the last element of that list is picked out.
 */
using System.Collections.Generic;
using Lorderix.Structures;
using System.Linq;

namespace Lorderix.API.Chats {
  // @summary レスポンス投稿のレスポンス
  public sealed class PostResponse : GetMessagesResponse {

    private class ValueKey {
      public const string Responses = "responses";
    }

    /// <summary>
    /// 最後の発言
    /// </summary>
    /// <value>The last response.</value>
    public ViewChatResponse LastResponse { get; private set; }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="dictionary"></param>
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      base.AfterInitialize(dictionary);
      // An empty list leaves LastResponse null, since Last() would throw on it.
      if(this.Responses.Count > 0) {
        this.LastResponse = this.Responses.Last();
      }
    }

  }
}
