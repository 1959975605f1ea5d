using System.Text;

namespace GameKit {

  public static class UrlUtil {

    /// <summary>
    ///     <para>@ja URLの各部分を "/" ひとつで連結します</para>
    ///     <para>@en Joins URL parts with exactly one "/" between them</para>
    /// </summary>
    /// <remarks>
    ///     Slashes at each joint are trimmed, so ("http://a/", "/b/", "c") gives "http://a/b/c".
    ///     The leading slashes of the first part and the trailing ones of the last part are kept.
    ///     Null or empty parts are skipped.
    /// </remarks>
    public static string Combine(params string[] parts) {
      var builder = new StringBuilder();
      foreach (var part in parts) {
        if (string.IsNullOrEmpty(part)) {
          continue;
        }
        if (builder.Length == 0) {
          builder.Append(part);
          continue;
        }
        while (builder.Length > 0 && builder[builder.Length - 1] == '/') {
          builder.Length--;
        }
        builder.Append('/').Append(part.TrimStart('/'));
      }
      return builder.ToString();
    }
  }
}
