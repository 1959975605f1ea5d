/*
 * Reads the result of posting to a community: the new responses from "new_responses" as
 * ViewCommunityResponse items and the user list from "users" as User items. AfterInitialize fills
 * both lists independently, so neither depends on the other.
 */
using System.Collections.Generic;
using Lorderix.Structures;

namespace Lorderix.API.Communities {
  /// @summary 投稿したときのレスポンス
  public sealed class PostResponse : Lorderix.API.ServerResponse {

    private class ValueKey {
      public const string NewResponses = "new_responses";
      public const string Users = "users";
    }

    /// <summary>
    /// 新規投稿されたレスポンス
    /// </summary>
    /// <value>新規投稿されたレスポンス</value>
    public List<ViewCommunityResponse> NewResponses { get; private set; }
    /// <summary>
    /// ユーザー情報一覧
    /// </summary>
    /// <value>ユーザー情報一覧</value>
    public List<User> Users { get; private set; }

    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      this.NewResponses = Entity.ConvertToList<ViewCommunityResponse>(dictionary.GetValue(PostResponse.ValueKey.NewResponses));
      this.Users = Entity.ConvertToList<User>(dictionary.GetValue(PostResponse.ValueKey.Users));
    }
  }
}
