/*
 * Debug reply listing scenario file paths, read from the "story_file_paths" entry into
 * StoryFilePaths.
 */
using System.Collections.Generic;

namespace Lorderix.API.Debug {

  /// <summary>
  /// イベントクエストのシナリオファイル一覧のデータを取得するレスポンス
  /// </summary>
  public sealed class StoriesResponse : ServerResponse {

    /// <summary>
    /// サーバーのデータキー
    /// </summary>
    private static class ValueKey {
      /// <summary>
      /// シナリオファイル
      /// </summary>
      public const string Stories = "story_file_paths";
    }

    #region Public Property
    /// <summary>
    /// Jsonファイルのパス一覧
    /// </summary>
    public List<string>StoryFilePaths { get; private set; }
    #endregion

    #region ServerResponse Member
    /// <summary>
    /// Jsonデータを初期化する際に呼ばれます
    /// </summary>
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      // Unlike the GetList calls in other replies, this reads through TryGetList. That helper's
      // handling of an absent or ill-typed entry decides what StoryFilePaths holds in that case.
      this.StoryFilePaths = dictionary.TryGetList<string>(ValueKey.Stories);
    }

    #endregion
  }
}
