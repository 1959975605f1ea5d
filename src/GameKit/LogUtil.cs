using UnityEngine;

namespace GameKit {

  public static class LogUtil {

    /// <summary>
    ///     <para>@ja 開発ビルドでのみログを出力します</para>
    ///     <para>@en Logs only in development builds</para>
    /// </summary>
    public static void DebugLog(object message) {
      if (Debug.isDebugBuild) {
        Debug.Log(message);
      }
    }
  }
}
