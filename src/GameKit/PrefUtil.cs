using UnityEngine;

namespace GameKit {

  /// <summary>
  ///     <para>@ja PlayerPrefs のラッパー。bool は 0/1 の int で保存します</para>
  ///     <para>@en Wraps PlayerPrefs; a bool is kept as the int 0 or 1</para>
  /// </summary>
  public static class PrefUtil {

    public static bool GetBool(string key, bool defaultValue = false) {
      return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value) {
      PlayerPrefs.SetInt(key, value ? 1 : 0);
      PlayerPrefs.Save();
    }

    public static int GetInt(string key, int defaultValue) {
      return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value) {
      PlayerPrefs.SetInt(key, value);
      PlayerPrefs.Save();
    }

    public static float GetFloat(string key, float defaultValue) {
      return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetFloat(string key, float value) {
      PlayerPrefs.SetFloat(key, value);
      PlayerPrefs.Save();
    }

    /// <summary>
    ///     <para>@ja 未保存のキーは空文字を返します</para>
    ///     <para>@en An unknown key gives the empty string</para>
    /// </summary>
    public static string GetString(string key) {
      return PlayerPrefs.GetString(key);
    }

    public static void SetValue(string key, string value) {
      PlayerPrefs.SetString(key, value);
      PlayerPrefs.Save();
    }
  }
}
