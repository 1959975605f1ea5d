/*
 * Shows one shared loading overlay and counts how many callers currently want it. Show creates the
 * overlay for the requested type when none exists, or replaces it when the requested type ranks
 * higher. Each successful Show adds one to the count and each Hide subtracts one. The overlay is
 * destroyed when the count returns to zero. Initialize clears the count and the overlay at once.
 */
using UnityEngine;

using GameKit;

using Lorderix.Animation;

namespace Lorderix
{
    /// <summary>
    /// ローディングビューを生成/破棄するクラス
    /// Show/Hide をネストで管理する
    /// </summary>
    public sealed class Loading : SingletonInstance<Loading>
    {
        /// <summary>
        /// 生成するローディングビューの種類
        /// </summary>
        public enum LoadingViewType {
            /// <summary>
            /// The order of these values matters, because Show compares them. Invisible ranks below
            /// Default, and Default ranks below FullScreen.
            /// </summary>
            Invisible = 0,
            Default,
            FullScreen,
        }

        /// <summary>
        /// ローディングビューの生成/破棄をカウントする変数
        /// </summary>
        private int _loadingNestCount = 0;

        /// <summary>
        /// ローディングビューのインスタンス
        /// </summary>
        private GameObject _viewInstance;

        /// <summary>
        /// 現在表示しているローディング画面の種類
        /// </summary>
        private LoadingViewType? _currentLoadingViewType;

        /// <summary>
        /// 通常のローディング画像Prefab
        /// </summary>
        private GameObject _defaultPrefab;

        /// <summary>
        /// フルスクリーンのローディング画像Prefab
        /// </summary>
        private GameObject _fullScreenPrefab;

        /// <summary>
        /// 透明なのローディング画像Prefab
        /// </summary>
        private GameObject _invisiblePrefab;

        #region LoadingState

        /// <summary>
        /// ローディングビューをインスタンス化する
        /// </summary>
        public void Show(LoadingViewType viewType = LoadingViewType.Default)
        {
            // When no view exists, the || short-circuits and .Value is never read on the null
            // type. For example, requesting Default while FullScreen is shown keeps FullScreen and
            // only adds to the count.
            if (!_viewInstance || _currentLoadingViewType.Value < viewType)
            {
                // 既に何か表示していたら表示していたものを消してから表示する
                if (_viewInstance)
                {
                    Destroy(_viewInstance);
                    _viewInstance = null;
                }
                // Recording the type lets later Show calls judge whether a new request ranks
                // higher.
                _currentLoadingViewType = viewType;

                switch (viewType)
                {
                    case LoadingViewType.Default:
                        if (!_defaultPrefab)
                        {
                            // Prefabs are loaded from Resources once and cached, and later calls
                            // reuse them.
                            _defaultPrefab = Resources.Load<GameObject>("Animations/Prefabs/Loading2");
                        }
                        _viewInstance = Instantiate(_defaultPrefab);
                        // The overlay survives scene loads, so it can span a scene change until
                        // Hide is called.
                        DontDestroyOnLoad(_viewInstance);
                        _viewInstance.GetComponent<AnimationStarter>().Play(null, null);
                        break;
                    case LoadingViewType.FullScreen:
                        if (!_fullScreenPrefab)
                        {
                            _fullScreenPrefab = Resources.Load<GameObject>("Animations/Prefabs/Loading1");
                        }
                        _viewInstance = Instantiate(_fullScreenPrefab);
                        DontDestroyOnLoad(_viewInstance);
                        _viewInstance.GetComponent<AnimationStarter>().Play(null, null);
                        break;
                    case LoadingViewType.Invisible:
                        if (!_invisiblePrefab)
                        {
                            _invisiblePrefab = Resources.Load<GameObject>(
                                "Prefabs/Common/Loadings/Invisible");
                        }
                        _viewInstance = Instantiate(_invisiblePrefab);
                        DontDestroyOnLoad(_viewInstance);
                        break;
                    default:
                        // A value outside the enum returns before the counter is incremented, so
                        // that call needs no matching Hide.
                        return;
                }
            }

            // The count rises even when the current view was kept, so every counted Show must be
            // paired with exactly one Hide.
            _loadingNestCount++;
        }

        /// <summary>
        /// ローディングビューを非表示にする
        /// Instance が存在しており Nest が 0 であればローディングビューを破棄する
        /// </summary>
        public void Hide()
        {
            // A Hide with nothing outstanding is ignored, so the count never goes negative.
            if (_loadingNestCount > 0)
            {
                _loadingNestCount--;
                if (_loadingNestCount == 0 && _viewInstance)
                {
                    Destroy(_viewInstance);
                    _viewInstance = null;
                    _currentLoadingViewType = null;
                }
            }
        }

        /// <summary>
        /// ローディングビューの表示状態を初期化する
        /// </summary>
        public void Initialize()
        {
            // This drops all outstanding Show calls at once. Later Hide calls then do nothing
            // until Show is called again.
            _loadingNestCount = 0;

            if (_viewInstance)
            {
                Destroy(_viewInstance);
                _viewInstance = null;
            }
            _currentLoadingViewType = null;
        }
        #endregion
    }
}
