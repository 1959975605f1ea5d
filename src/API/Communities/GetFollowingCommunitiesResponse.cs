/*
 * Reads the followed communities from the reply's "following_communities" entry into a list of
 * ViewCommunity through Entity.ConvertToList. AfterInitialize is the only place the list is set,
 * and the private setter keeps callers from replacing it.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Communities {
  /// @summary フォロー中しているコミュニティを取得するレスポンス
  public sealed class GetFollowingCommunitiesResponse : Lorderix.API.ServerResponse {

    private class ValueKey {
      public const string FollowingCommunities = "following_communities";
    }

    /// <summary>
    /// フォローしているコミュニティ
    /// </summary>
    /// <value>フォローしているコミュニティ</value>
    public List<ViewCommunity> FollowingCommunities { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.FollowingCommunities = Entity.ConvertToList<ViewCommunity>(dictionary.GetValue(GetFollowingCommunitiesResponse.ValueKey.FollowingCommunities));
    }
  }
}
