using UnityEngine;

namespace GameKit {

  public static class AppMetaInfoUtil {

    /// <summary>
    ///     <para>@ja アプリのバージョン（サーバーに "version" として送る値）</para>
    ///     <para>@en The app's version, sent to the server as "version"</para>
    /// </summary>
    public static string GetBundleVersion() {
      return Application.version;
    }
  }
}
