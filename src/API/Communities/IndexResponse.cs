/*
 * Builds the community screen data from one reply: the full community list, plus a map from each
 * followed UserCommunity to its latest CommunityResponse. AfterInitialize converts three
 * dictionary entries into lists, then pairs the followed list with the last-response list by
 * CommunityId.
 */
using System.Collections.Generic;
using Lorderix.Structures;
using System.Linq;

namespace Lorderix.API.Communities {
  /// <summary>
  /// コミュニティ情報のレスポンス
  /// </summary>
  public sealed class IndexResponse : Lorderix.API.ServerResponse {

    private class ValueKey {
      public const string Communities = "communities";
      public const string FollowingCommunities = "following_communities";
      public const string LastResponses = "last_responses";
    }

    /// <summary>
    /// コミュニティ一覧
    /// </summary>
    /// <value>コミュニティ一覧</value>
    public List<Community> Communities { get; private set; }
    /// <summary>
    /// フォロー中コミュニティと最終発言のマップ
    /// </summary>
    /// <value>フォロー中コミュニティと最終発言のマップ</value>
    public Dictionary<UserCommunity, CommunityResponse> FollowingCommunityLastResponseMap { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.Communities = Entity.ConvertToList<Community>(dictionary.GetValue(IndexResponse.ValueKey.Communities));
      var followingCommunityIds = Entity.ConvertToList<UserCommunity>(dictionary.GetValue(IndexResponse.ValueKey.FollowingCommunities));
      // followingCommunityIds holds UserCommunity objects, and each one becomes a key. For the
      // value, List.Find returns the first response with the same CommunityId, or the type's
      // default when none matches. For example, a followed community 7 with no response in
      // last_responses maps to that default.
      var lastResponses = Entity.ConvertToList<CommunityResponse>(dictionary.GetValue(IndexResponse.ValueKey.LastResponses));
      // 最終発言をフォロー中コミュニティにマップ
      this.FollowingCommunityLastResponseMap = followingCommunityIds.ToDictionary(a => a, _ => lastResponses.Find(response => _.CommunityId == response.CommunityId));

    }
  }
}
