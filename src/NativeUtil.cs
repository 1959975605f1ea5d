/*
 * Platform helpers: an Android check for an installed package, an Android clipboard setter and a
 * URL opener. The installed check goes through the JNI bridge, asks the current activity's
 * PackageManager for all installed applications and compares each entry's packageName with the
 * requested one. Local JNI frames are pushed and popped around each call, and the Java wrapper
 * objects are disposed through using blocks.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Lorderix
{
    public class NativeUtil
    {
        [DllImport("__Internal")]
        static extern void OpenWebPageBySafariService_(string url);
        
        /// <summary>
        /// 指定したスキーマのアプリがインストールされているか
        /// </summary>
        /// <param name="schema">対象アプリのスキーマ</param>
        /// <param name="package">パッケージ名</param>
        /// <returns></returns>
        public static bool CheckInstalled(string schema, string package)
        {
            // The answer depends on the package name alone; schema is not consulted.
            return CheckInstalledPackage (package);
        }

        /// <summary>
        /// 指定したパッケージ名と一致するパッケージがインストールされているか.
        /// </summary>
        /// <returns><c>true</c> インストール済み; otherwise, <c>false</c>.</returns>
        /// <param name="packageName">Package name.</param>
        static bool CheckInstalledPackage(string packageName)
        {
            
            AndroidJNI.AttachCurrentThread ();
            AndroidJNI.PushLocalFrame(0);
            try {
                using (var player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                    using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity")) {
                        using (var manager = activity.Call<AndroidJavaObject> ("getPackageManager")) {
                            // Flags 0 asks getInstalledApplications for the basic application list
                            // with no extra data.
                            int flags = 0;
                            using (var infoList = manager.Call<AndroidJavaObject> ("getInstalledApplications", flags)) {
                                int count = infoList.Call<int> ("size");
                                for (int i = 0; i < count; i++) {
                                    string name = GetPackageName (infoList, i);
                                    // Entries whose name could not be read come back empty and are
                                    // skipped.
                                    if (!string.IsNullOrEmpty (name) && packageName.Equals (name)) {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e) {
                // Any JNI failure is logged, and the method falls through to false.
                Debug.Log (e.Message);
            } finally {
                // The finally block also runs after the early return of true, so the pushed local
                // frame is always popped.
                AndroidJNI.PopLocalFrame(IntPtr.Zero);
            }
            return false;
        }

        /// <summary>
        /// パッケージの情報を返す
        /// </summary>
        /// <param name="infoList">JAVAで生成したパッケージ情報のリスト</param>
        /// <param name="index">あるパッケージid</param>
        /// <returns>packageNameの情報</returns>
        static string GetPackageName (AndroidJavaObject infoList, int index)
        {
            string packageName = string.Empty;
            
            AndroidJNI.AttachCurrentThread ();
            AndroidJNI.PushLocalFrame(0);
            try {
                using (var info = infoList.Call<AndroidJavaObject> ("get", index)) {
                    packageName = info.Get<string> ("packageName");
                }
            } catch (Exception) {
                // A failure reading one entry yields an empty string rather than stopping the
                // caller's scan.
                return string.Empty;
            } finally {
                AndroidJNI.PopLocalFrame(IntPtr.Zero);
            }
            return packageName;
        }

        /// <summary>
        /// クリップボードに格納する
        /// </summary>
        public static void SetClipboard(string text)
        {
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // The clipboard work is posted to the activity's UI thread, so this call may return
            // before the text is stored.
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                var androidClipboard = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
                var androidClipData = new AndroidJavaClass("android.content.ClipData");
                // The ClipData gets the label "simple text" and the given text as its plain-text
                // content.
                var post = androidClipData.CallStatic<AndroidJavaObject>("newPlainText", "simple text", text);
                androidClipboard.Call("setPrimaryClip", post);
            }));
            
            
        }

        /// <summary>
        /// URLを開く
        /// </summary>
        /// <param name="url"></param>
        public static void OpenURL(string url) {
            // Delegates to Application.OpenURL on every platform.
            Application.OpenURL(url);
		}
    }
}
