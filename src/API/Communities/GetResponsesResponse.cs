/*
 * Reads a community's response list from the reply's "responses" entry into CommunityResponses, as
 * ViewCommunityResponse items, through Entity.ConvertToList. GetLastResponsesResponse reads the
 * same key but converts the items to CommunityResponse, so the two lists are not interchangeable.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Communities {
  /// <summary>
  /// レスポンス一覧のレスポンス
  /// </summary>
  public sealed class GetResponsesResponse : Lorderix.API.ServerResponse {

    private class ValueKey {
      public const string Responses = "responses";
    }

    /// <summary>
    /// コミュニティレスポンス一覧
    /// </summary>
    /// <value>コミュニティレスポンス一覧</value>
    public List<ViewCommunityResponse> CommunityResponses { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.CommunityResponses = Entity.ConvertToList<ViewCommunityResponse>(dictionary.GetValue(GetResponsesResponse.ValueKey.Responses));
    }
  }
}
