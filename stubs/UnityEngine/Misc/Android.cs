// Stand-in of UnityEngine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable, AndroidJNI):
// no Java here; calls are logged, object results are further stand-in objects, other results the default.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        private readonly string _name;

        internal AndroidJavaObject(string name)
        {
            _name = name;
        }

        public T Call<T>(string methodName, params object[] args) { return Result<T>(methodName); }
        public void Call(string methodName, params object[] args) { Result<object>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(methodName); }
        public T Get<T>(string fieldName) { return Result<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { return Result<T>(fieldName); }
        /// <summary>
        /// Does nothing in this stub, whereas Unity's Dispose releases the held Java reference.
        /// </summary>
        public void Dispose() { }

        private T Result<T>(string member)
        {
            var text = _name + "." + member;
            Debug.Log("AndroidJava: " + text + " (no Java runtime)");
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(text);
            }
            // Strings come back null and numbers zero, instead of the Java results that Unity
            // returns.
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
        public static int PushLocalFrame(int capacity) { return 0; }
        public static IntPtr PopLocalFrame(IntPtr ptr) { return IntPtr.Zero; }
    }
}
