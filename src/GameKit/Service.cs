using UnityEngine;

namespace GameKit {

  /// <summary>
  ///     <para>@ja シーンに置かれたサービスのコンポーネント</para>
  ///     <para>@en A service component that lives in a loaded scene</para>
  /// </summary>
  /// <remarks>
  ///     The instance is looked up in the loaded scenes. When no scene has one, it is made on a
  ///     GameObject of its own that survives scene loads.
  /// </remarks>
  public class Service<T> : MonoBehaviour where T : MonoBehaviour {

    static T _sharedInstance;

    public static T SharedInstance {
      get {
        if (!_sharedInstance) {
          _sharedInstance = FindObjectOfType<T>();
        }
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
