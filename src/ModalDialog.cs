/*
 * Shows modal OK and Yes/No dialogs that stack above each other. The static Show methods load a
 * prefab asynchronously and cover the screen with an invisible Loading overlay until it arrives.
 * Each new dialog joins a static set, and its canvas order is raised above the highest one in that
 * set. Initialize then fills in the texts, the callback and the window size. Either button calls
 * the callback at most once, leaves the set and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using GameKit;

namespace Lorderix
{
    /// <summary>
    /// モーダルダイアログを制御するクラス
    /// </summary>
    public class ModalDialog : MonoBehaviour {
        /// <summary>
        /// モーダルダイアログのサイズ
        /// </summary>
        public enum SizeType {
            /// <summary>
            /// Each value has an entry in _sizes, which Initialize reads without a fallback.
            /// </summary>
            S = 0,
            M = 1,
            L = 2,
            LL = 3,
        }

        /// <summary>
        /// サイズタイプの値 1:1 MAP
        /// </summary>
        private static readonly Dictionary<SizeType, Vector2> _sizes = new Dictionary<SizeType, Vector2>() {
            { SizeType.S,  new Vector2(504, 341) },
            { SizeType.M,  new Vector2(666, 448) },
            { SizeType.L,  new Vector2(766, 524) },
            { SizeType.LL, new Vector2(858, 586) },
        };

        /// <summary>
        /// 見出し
        /// </summary>
        [SerializeField]
        private Text _caption;

        /// <summary>
        /// メッセージ
        /// </summary>
        [SerializeField]
        private Text _message;

        /// <summary>
        /// 当クラスがアタッチされているオブジェクトの Canvas コンポーネント
        /// </summary>
        [SerializeField]
        private Canvas _canvas;

        /// <summary>
        /// 当クラスがアタッチされているオブジェクトの矩形情報
        /// </summary>
        [SerializeField]
        private RectTransform _window;

        /// <summary>
        /// OK、OKCancel、Cancel ボタン共通の処理を制御するコールバック。
        /// ボタン毎の処理は 当クラス の OnClickedSubmitButton、OnClickedCancelButton で制御する。
        /// </summary>
        private Action<bool> _callback;

        /// <summary>
        /// ダイアログを生成し最前面に表示する
        /// </summary>
        /// <param name="caption">見出し</param>
        /// <param name="message">メッセージ</param>
        /// <param name="callback">OKボタン押下時の処理</param>
        /// <param name="sizeType">ダイアログボックスのサイズ</param>
        public static void ShowOK(string caption, string message, Action callback = null, SizeType sizeType = SizeType.S)
        {
            var asset = SingletonInstance<AssetManager>.SharedInstance.GetAsset("Prefabs/Common/ModalDialog/OK");
            Loading.LoadingViewType _invisibleViewType = Loading.LoadingViewType.Invisible;
            // The invisible overlay blocks input while the prefab loads. The Hide at the start of
            // the load callback balances this Show.
            SingletonInstance<Loading>.SharedInstance.Show(_invisibleViewType);
            asset.GetMainAssetAsync<GameObject>(prefab => {
                SingletonInstance<Loading>.SharedInstance.Hide();
                var obj = Instantiate(prefab);
                var modalDialog = obj.GetComponent<ModalDialog>();

                // Calling OnEnable here places this dialog above the open ones. HashSet.Add
                // ignores an instance that is already registered.
                modalDialog.OnEnable();
                // The parameterless OK callback is wrapped to fit the Action<bool> slot. The
                // button result is ignored, and a null callback is skipped.
                modalDialog.Initialize(caption, message, (_ =>
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }), sizeType);
            });
        }

        /// <summary>
        /// ダイアログを生成し最前面に表示する
        /// </summary>
        /// <param name="caption">見出し</param>
        /// <param name="message">メッセージ</param>
        /// <param name="callback">OKCancelボタン押下時の処理</param>
        /// <param name="sizeType">ダイアログボックスのサイズ</param>
        public static void ShowYesNo(string caption, string message, Action<bool> callback, SizeType sizeType = SizeType.S)
        {
            var asset = SingletonInstance<AssetManager>.SharedInstance.GetAsset("Prefabs/Common/ModalDialog/YesNo");
            Loading.LoadingViewType _invisibleViewType = Loading.LoadingViewType.Invisible;
            SingletonInstance<Loading>.SharedInstance.Show(_invisibleViewType);
            asset.GetMainAssetAsync<GameObject>(prefab => {
                SingletonInstance<Loading>.SharedInstance.Hide();
                var obj = Instantiate(prefab);
                var modalDialog = obj.GetComponent<ModalDialog>();

                modalDialog.OnEnable();
                // The callback is passed through unchanged. A null callback is tolerated because
                // the button handlers check _callback before calling it.
                modalDialog.Initialize(caption, message, callback, sizeType);
            });
        }

        /// <summary>
        /// OKボタン、OKCancelボタン の ボタンの onClickedSubmitButton として呼ばれる。
        /// </summary>
        public void OnClickedSubmitButton()
        {
            if (_callback != null)
            {
                // Clearing the callback after use keeps a repeated click from calling it twice
                // before the object is destroyed.
                _callback(true);
                _callback = null;
            }

            // Removing the dialog from the set right away matters because Destroy takes effect
            // later in the frame. Without it, a dialog opened in the callback would still count
            // this one when choosing its order.
            OnDisable();
            Destroy(gameObject);
        }

        /// <summary>
        /// OKCancelボタン、Cancelボタン の ボタンの onClickCancelButton として呼ばれる。
        /// </summary>
        public void OnClickedCancelButton()
        {
            if (_callback != null)
            {
                _callback(false);
                _callback = null;
            }

            OnDisable();
            Destroy(gameObject);
        }

        /// <summary>
        /// 世界に存在するダイアログの集合
        /// </summary>
        private static HashSet<ModalDialog> _instances = new HashSet<ModalDialog>();

        /// <summary>
        /// ダイアログ生成時の初期化
        /// </summary>
        /// <param name="caption">見出し</param>
        /// <param name="message">メッセージ</param>
        /// <param name="callback">OKボタン、OKCancelボタン 及び Cancelボタンに共通する処理</param>
        /// <param name="sizeType">ダイアログボックスのサイズ</param>
        private void Initialize(string caption, string message, Action<bool> callback, SizeType sizeType = SizeType.S)
        {
            _caption.text = caption;
            _message.text = message;
            _callback = callback;
            // The window size comes from the table. For example, S gives a width of 504 and a
            // height of 341.
            _window.sizeDelta = _sizes[sizeType];
        }

        /// <summary>
        /// シーンにダイアログが存在する場合、それらを内包した Canvas のソートオーダーが最大のものに
        /// 1を加算した値で、当クラス が付与されているオブジェクトの Canvas を初期化する。
        /// </summary>
        private void OnEnable()
        {
            // For example, if open dialogs have orders 5 and 7, the new one gets 8. When the set
            // is empty, the prefab's own order is kept.
            if (_instances.Count > 0)
            {
                var order = _instances.Max(a => a._canvas.sortingOrder);
                _canvas.sortingOrder = order + 1;
            }

            _instances.Add(this);
        }

        /// <summary>
        /// インスタンス変数から当クラスのインスタンスを削除する
        /// </summary>
        private void OnDisable()
        {
            // Remove does nothing when the dialog was already taken out, so the button handlers
            // and Unity can both call this.
            _instances.Remove(this);
        }
    }
}
