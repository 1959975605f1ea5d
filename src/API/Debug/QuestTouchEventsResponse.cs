/*
 * Debug reply that maps integer keys to strings for quest touch character events, read from the
 * "quest_touch_events" entry into QuestTouchEvents.
 */
using System.Collections.Generic;

namespace Lorderix.API.Debug {
  /// <summary>
  /// クエストタッチキャラクターのイベント一覧のデータを取得するレスポンス
  /// </summary>
  public sealed class QuestTouchEventsResponse : ServerResponse {

    /// <summary>
    /// サーバーのデータキー
    /// </summary>
    private static class ValueKey {
      /// <summary>
      /// イベント一覧
      /// </summary>
      public const string Events = "quest_touch_events";
    }

    #region Public Property
    /// <summary>
    /// クエストタッチキャラクターにセリフを持つイベント
    /// </summary>
    public Dictionary<int, string>QuestTouchEvents { get; private set; }
    #endregion

    #region ServerResponse Member
    /// <summary>
    /// Jsonデータを初期化する際に呼ばれます
    /// </summary>
    protected override void AfterInitialize(Dictionary<string, object> dictionary) {
      // The entry is read as a string-keyed dictionary of objects, since JSON object keys are
      // always strings. ConvertToDictionary<int, string> then produces the int-keyed
      // Dictionary<int, string> the property exposes.
      this.QuestTouchEvents = dictionary.GetValue<Dictionary<string, object>>(ValueKey.Events).ConvertToDictionary<int, string>();
    }

    #endregion
  }
}
