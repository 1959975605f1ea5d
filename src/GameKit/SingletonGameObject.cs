using UnityEngine;

namespace GameKit {

  /// <summary>
  ///     <para>@ja 初回アクセス時に自身のGameObjectごと生成される単一コンポーネント</para>
  ///     <para>@en A single component that makes its own GameObject on first access</para>
  /// </summary>
  public class SingletonGameObject<T> : MonoBehaviour where T : MonoBehaviour {

    static T _sharedInstance;

    public static T SharedInstance {
      get {
        if (!_sharedInstance) {
          var gameObject = new GameObject(typeof(T).Name);
          DontDestroyOnLoad(gameObject);
          _sharedInstance = gameObject.AddComponent<T>();
        }
        return _sharedInstance;
      }
    }
  }
}
