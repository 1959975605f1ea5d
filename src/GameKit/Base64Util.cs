using System;

namespace GameKit {

  /// <summary>
  ///     <para>@ja URLセーフなBase64（'+' → '-'、'/' → '_'、パディングはそのまま）</para>
  ///     <para>@en URL-safe base64: '+' becomes '-' and '/' becomes '_'; the padding is kept</para>
  /// </summary>
  public static class Base64Util {

    public static string UrlsafeEncode(byte[] bytes) {
      return Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_');
    }

    /// <summary>
    ///     <para>@ja パディングを含む文字列をデコードします</para>
    ///     <para>@en Decodes a padded string</para>
    /// </summary>
    public static byte[] UrlsafeDecode(string text) {
      return Convert.FromBase64String(text.Replace('-', '+').Replace('_', '/'));
    }
  }
}
