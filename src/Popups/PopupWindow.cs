/*
 * PopupSetter only holds a reference to a window object. SingleCurtain dims the screen behind
 * popups, and only one curtain is visible at a time. Each curtain joins a static set when enabled
 * and leaves it when disabled. Either event triggers ShowTopCurtain, which ranks the active
 * curtains, shows the first one and hides the rest. The ranking uses the camera depth of the
 * curtain's raycaster, then its sort priority, then the curtain's position in a per-canvas
 * ordering of transforms.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Lorderix.Popups
{
    /// <summary>
    /// ポップアップのウィンドウオブジェクトを保持するクラス
    /// </summary>
    public class PopupSetter : MonoBehaviour
    {
        /// <summary>
        /// ウィンドウオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _windowObject;
    }

    /// <summary>
    /// ポップアップ要素だけをワールドに残すためにポップアップ要素以外のオブジェクトをカバーするカーテンを制御するクラス
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.Image))]
    [RequireComponent(typeof(Animator))]
    public class SingleCurtain : MonoBehaviour
    {
        #region  Field

        /// <summary>
        /// カーテンを表現する正方形の UI.Image
        /// </summary>
        private UnityEngine.UI.Image _image;
        #endregion

        #region  Properties

        /// <summary>
        /// カーテンを表現する正方形の生成に必要な Image へのアクセスを取得する
        /// </summary>
        private UnityEngine.UI.Image Image
        {
            get
            {
                // The Image component is looked up once and then reused from the field.
                return _image ?? (_image = GetComponent<UnityEngine.UI.Image>());
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// シーンに生成されているカーテンのインスタンスリスト
        /// </summary>
        private static HashSet<SingleCurtain> _instances = new HashSet<SingleCurtain>();

        /// <summary>
        /// カーテンを生成し表示する
        /// </summary>
        /// <param name="animation">アニメーションをするかしないか</param>
        private void Show(bool animation)
        {
            // The curtain colour is black at 50 percent opacity.
            Image.color = new Color(0f, 0f, 0f, 0.5f);
            if (Image.canvas != null)
            {
                var size = ((RectTransform)Image.canvas.transform).rect.size;
                var position = Image.canvas.transform.position;
                Image.rectTransform.rect.Set(position.x, position.y, size.x, size.y);
            }
            Image.enabled = true;

            // アニメーションしない場合は最終状態まで進める
            if (!animation)
            {
                var animator = GetComponent<Animator>();
                // Playing layer 0 at normalized time 1.0 jumps the animation to its end, so the
                // curtain appears without a transition.
                animator.Play(0, 0, 1.0f);
            }
        }

        /// <summary>
        /// カーテンを隠す
        /// </summary>
        private void Hide()
        {
            Image.enabled = false;
        }

        /// <summary>
        /// カーテンを有効状態にしてインスタンスリストに追加する
        /// </summary>
        private void OnEnable()
        {
            // The new curtain is added before ranking, so it can take over from the one currently
            // shown.
            _instances.Add(this);
            ShowTopCurtain();
        }

        /// <summary>
        /// カーテンを無効状態にしてインスタンスリストから削除する
        /// </summary>
        private void OnDisable()
        {
            _instances.Remove(this);
            // The ranking is redone only when the leaving curtain was the visible one, so another
            // curtain can take its place.
            if (Image.enabled)
            {
                ShowTopCurtain();
            }
        }

        /// <summary>
        /// 最前面のカーテンだけを表示する
        /// </summary>
        private void ShowTopCurtain()
        {
            var orderedCurtains = ComputeOrderedCurtains();

            if (orderedCurtains.Length > 0)
            {
                // The animation plays only when this is the only curtain. When a second curtain
                // appears on top of another, it shows at its final state at once.
                orderedCurtains[0].Show(orderedCurtains.Length == 1);
            }

            // Every curtain after the first is hidden, which leaves at most one dimmed layer on
            // screen.
            for (int i = 1; i < orderedCurtains.Length; i++)
            {
                orderedCurtains[i].Hide();
            }
        }

        /// <summary>
        /// ヒエラルキーが深いものから浅いものの順序を計算して返す
        /// </summary>
        /// <returns>ヒエラルキーに存在するカーテン</returns>
        private SingleCurtain[] ComputeOrderedCurtains()
        {
            // ソートしやすいようにキャンバスの子要素の順序を保存しておく
            var orders = new Dictionary<Transform, int>();
            // Only root canvases are walked, and the indexes restart at 0 for each canvas. The
            // index is only a final tie-breaker between curtains whose camera depth and priority
            // are equal.
            var canvases = FindObjectsOfType<Canvas>().Where(a => a.isRootCanvas);
            foreach (var c in canvases)
            {
                var transforms = new List<Transform>();
                HierarchyUtil.ComputeOrderedTransforms(c.transform, ref transforms, false);
                for (int i = 0; i < transforms.Count; i++)
                {
                    orders.Add(transforms[i], i);
                }
            }

            // ソートしやすいようにレイキャスターをすべて保存しておく
            // orders と同じ理由です
            var curtainParents = new Dictionary<SingleCurtain, UnityEngine.UI.GraphicRaycaster>();
            // The raycaster of each registered curtain is looked up once, so the sort keys below
            // can read it repeatedly.
            foreach (var c in _instances)
            {
                // Every curtain must have a GraphicRaycaster above it, and sorting below reads its
                // eventCamera; a canvas without a camera is treated as frontmost.
                curtainParents.Add(c, c.GetComponentInParent<UnityEngine.UI.GraphicRaycaster>());
            }

            // Destroyed and inactive curtains are dropped first. The rest are sorted by higher
            // camera depth first, then by higher sortOrderPriority. The last tie-breaker is the
            // lower transform index.
            var orderedCurtains = _instances
                .Where(a => a && a.gameObject.activeInHierarchy)
                .OrderByDescending(a => curtainParents[a].eventCamera != null ? curtainParents[a].eventCamera.depth : float.MaxValue)
                .ThenByDescending(a => curtainParents[a].sortOrderPriority)
                .ThenBy(a => orders[a.transform]);
            return orderedCurtains.ToArray();
        }
        #endregion
    }
}
