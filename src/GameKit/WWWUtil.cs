using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine;

namespace GameKit {

  public static class WWWUtil {

    /// <summary>
    ///     <para>@ja "key=value&amp;..." 形式のクエリ文字列を作ります（キーと値はURLエスケープ）</para>
    ///     <para>@en Builds a "key=value&amp;..." query with escaped keys and values</para>
    /// </summary>
    public static string CreateQuery(Dictionary<string, string> queryDictionary) {
      var builder = new StringBuilder();
      foreach (var pair in queryDictionary) {
        if (builder.Length > 0) {
          builder.Append('&');
        }
        builder.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
      }
      return builder.ToString();
    }

    /// <summary>
    ///     <para>@ja URLにクエリを付けます。クエリが空ならURLのまま</para>
    ///     <para>@en Appends a query to a URL; an empty query leaves the URL as it is</para>
    /// </summary>
    public static string ConnectUrlAndQuery(string url, string query) {
      if (string.IsNullOrEmpty(query)) {
        return url;
      }
      return url + (url.Contains("?") ? "&" : "?") + query;
    }

    /// <summary>
    ///     <para>@ja レスポンスのステータス行（"HTTP/1.1 200 OK"）からHTTPステータスを得ます</para>
    ///     <para>@en Reads the HTTP status from the response's status line ("HTTP/1.1 200 OK")</para>
    /// </summary>
    /// <returns>null when no response arrived (a network error) or the line cannot be read</returns>
    public static HttpStatusCode? GetHttpStatusCode(WWW www) {
      if (www == null || www.responseHeaders == null) {
        return null;
      }
      string statusLine;
      if (!www.responseHeaders.TryGetValue("STATUS", out statusLine) || string.IsNullOrEmpty(statusLine)) {
        return null;
      }
      var fields = statusLine.Split(' ');
      int code;
      if (fields.Length < 2 || !int.TryParse(fields[1], out code)) {
        return null;
      }
      return (HttpStatusCode)code;
    }
  }
}
