using System;
using UnityEngine;

namespace GameKit {

  /// <summary>
  ///     <para>@ja この端末のアカウント（クライアントIDとサーバーから受け取った秘密鍵）</para>
  ///     <para>@en This device's account: the client id and the secret the server handed out</para>
  /// </summary>
  /// <remarks>
  ///     Both are kept in PlayerPrefs. The client id is made once, as a GUID. While the secret is
  ///     empty, requests are keyed by the client id (GKHttpClient sends "ck").
  /// </remarks>
  public class AccountService : SingletonInstance<AccountService> {

    const string ClientIdKey = "GameKit.AccountService.ClientId";
    const string SecretKeyKey = "GameKit.AccountService.SecretKey";

    /// <summary>
    ///     <para>@ja 空でなければ保存されたIDの代わりに使われます（デバッグビルドのみ設定）</para>
    ///     <para>@en When not empty, used instead of the stored id (set in debug builds only)</para>
    /// </summary>
    public string DebugClientID { get; set; }

    public string SecretKey {
      get { return PlayerPrefs.GetString(SecretKeyKey); }
      set {
        PlayerPrefs.SetString(SecretKeyKey, value ?? string.Empty);
        PlayerPrefs.Save();
      }
    }

    public string GetOrCreateAccount() {
      if (!string.IsNullOrEmpty(DebugClientID)) {
        return DebugClientID;
      }
      var clientId = PlayerPrefs.GetString(ClientIdKey);
      if (string.IsNullOrEmpty(clientId)) {
        clientId = Guid.NewGuid().ToString();
        PlayerPrefs.SetString(ClientIdKey, clientId);
        PlayerPrefs.Save();
      }
      return clientId;
    }

    /// <summary>
    ///     <para>@ja IDと秘密鍵を破棄します。次の GetOrCreateAccount で新しいIDが作られます</para>
    ///     <para>@en Drops the id and the secret; the next GetOrCreateAccount makes a new id</para>
    /// </summary>
    public void RegenerateAccount() {
      PlayerPrefs.DeleteKey(ClientIdKey);
      PlayerPrefs.DeleteKey(SecretKeyKey);
      PlayerPrefs.Save();
    }
  }
}
