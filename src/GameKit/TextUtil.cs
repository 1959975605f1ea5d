using System.Text;

namespace GameKit {

  public static class TextUtil {

    /// <summary>
    ///     <para>@ja バイト列を小文字16進文字列にします</para>
    ///     <para>@en Lower-case hex of the bytes</para>
    /// </summary>
    public static string HexStr(byte[] bytes) {
      var builder = new StringBuilder(bytes.Length * 2);
      foreach (var b in bytes) {
        builder.Append(b.ToString("x2"));
      }
      return builder.ToString();
    }
  }
}
