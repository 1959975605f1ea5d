using System;

namespace GameKit {

  public static class BinaryUtil {

    /// <summary>
    ///     <para>@ja 指定範囲のコピーを返します</para>
    ///     <para>@en Returns a copy of the given slice</para>
    /// </summary>
    public static byte[] SubByte(byte[] src, int offset, int length) {
      var result = new byte[length];
      Array.Copy(src, offset, result, 0, length);
      return result;
    }
  }
}
