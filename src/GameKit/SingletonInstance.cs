using UnityEngine;

namespace GameKit {

  /// <summary>
  ///     <para>@ja 初回アクセス時に new T() で生成される単一インスタンス</para>
  ///     <para>@en A single instance of a plain class, made with new T() on first access</para>
  /// </summary>
  /// <remarks>
  ///     Not a MonoBehaviour: subclasses call the UnityEngine.Object statics unqualified, so they
  ///     are forwarded here.
  /// </remarks>
  public class SingletonInstance<T> where T : class, new() {

    static T _sharedInstance;
    static readonly object _lock = new object();

    public static T SharedInstance {
      get {
        if (_sharedInstance == null) {
          lock (_lock) {
            if (_sharedInstance == null) {
              _sharedInstance = new T();
            }
          }
        }
        return _sharedInstance;
      }
    }

    protected static TObject Instantiate<TObject>(TObject original) where TObject : Object {
      return Object.Instantiate(original);
    }

    protected static void Destroy(Object obj) {
      Object.Destroy(obj);
    }

    protected static void DontDestroyOnLoad(Object target) {
      Object.DontDestroyOnLoad(target);
    }

    protected static TObject FindObjectOfType<TObject>() where TObject : Object {
      return Object.FindObjectOfType<TObject>();
    }
  }
}
