/*
 * Reads the last community responses from the reply's "responses" entry into CommunityResponses, a
 * list of CommunityResponse built by Entity.ConvertToList.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Communities {
  /// <summary>
  /// 最終発言一覧のレスポンス
  /// </summary>
  public sealed class GetLastResponsesResponse : Lorderix.API.ServerResponse {

    private class ValueKey {
      public const string Responses = "responses";
    }

    /// <summary>
    /// The property name differs from the key: it holds the "responses" entry.
    /// </summary>
    public List<CommunityResponse> CommunityResponses { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.CommunityResponses = Entity.ConvertToList<CommunityResponse>(dictionary.GetValue(GetLastResponsesResponse.ValueKey.Responses));
    }
  }
}
