using System.Collections.Generic;

namespace Lorderix.API.Debug {

  /// <summary>
  /// イベントクエストのデータを取得するレスポンス
  /// </summary>
  public sealed class GetStoryResponse : ServerResponse {

    /// <summary>
    /// サーバーのデータキー
    /// </summary>
    private static class ValueKey {
      /// <summary>
      /// シナリオファイル
      /// </summary>
      public const string Story = "story_json";
    }

    #region Public Property
    /// <summary>
    /// シナリオのJsonデータ
    /// </summary>
    public string ScriptJson { get; private set; }
    #endregion

    #region ServerResponse Member
    /// <summary>
    /// Jsonデータを初期化する際に呼ばれます
    /// </summary>
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      // The story is kept as the raw JSON string from "story_json". It is not parsed here.
      this.ScriptJson = dictionary.GetValue<string>(ValueKey.Story);
    }
    #endregion
  }
}
