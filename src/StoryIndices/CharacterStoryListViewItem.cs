/*
 * Displays one story row in a scrolling list and keeps checking whether that row is inside the
 * list's visible area. Set records the story id, writes the title, picks the status sprite through
 * UpdateStatus, and rebinds the detail and read buttons to callbacks that receive the story. Start
 * runs a coroutine that, every 0.1 seconds, converts the parent RectMask2D's rect and this item's
 * rect to viewport space with ComputeViewRect and tests whether they overlap. The parent mask,
 * canvas, own RectTransform and LayoutElement are looked up on first use and then cached in their
 * fields.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    /// <summary>
    /// RequireComponent makes Unity add a LayoutElement along with this component, so the lazy
    /// LayoutElement lookup below always finds one.
    /// </summary>
    [RequireComponent(typeof(LayoutElement))]
    public class CharacterStoryListViewItem : MonoBehaviour
    {
        /// <summary>
        /// 詳細ボタン.
        /// </summary>
        [SerializeField]
        private Button _detailButton;

        /// <summary>
        /// 読むボタン.
        /// </summary>
        [SerializeField]
        private Button _readButton;

        /// <summary>
        /// タイトル.
        /// </summary>
        [SerializeField]
        private Text _title;

        /// <summary>
        /// ステータス画像.
        /// </summary>
        [SerializeField]
        private Image _statusImage;

        /// <summary>
        /// 未解放の際の画像.
        /// </summary>
        [SerializeField]
        private Sprite _lockedSprite;

        /// <summary>
        /// 未読の際の画像.
        /// </summary>
        [SerializeField]
        private Sprite _unlockedAndUnreadSprite;

        /// <summary>
        /// 読了の際の画像.
        /// </summary>
        [SerializeField]
        private Sprite _readSprite;

        /// <summary>
        /// 親。スクロールビューのMask.
        /// </summary>
        private RectMask2D _parentMask;

        /// <summary>
        /// キャンバス.
        /// </summary>
        private Canvas _canvas;

        /// <summary>
        /// レクトトランスフォーム.
        /// </summary>
        private RectTransform _rectTransform;

        /// <summary>
        /// レイアウトエレメント.
        /// </summary>
        private LayoutElement _layoutElement;

        /// <summary>
        /// Nearest RectMask2D on this object or an ancestor, found on first access and cached;
        /// Start reads its rectTransform, so the item must sit under such a mask.
        /// </summary>
        private RectMask2D ParentMask => _parentMask ?? (_parentMask = GetComponentInParent<RectMask2D>());

        /// <summary>
        /// Canvas found up the hierarchy; ComputeViewRect projects through its worldCamera, so the
        /// canvas has to have a camera assigned.
        /// </summary>
        private Canvas Canvas => _canvas ?? (_canvas = GetComponentInParent<Canvas>());

        /// <summary>
        /// Own RectTransform, fetched once and reused by every ComputeViewRect call.
        /// </summary>
        private RectTransform RectTransform => _rectTransform ?? (_rectTransform = GetComponent<RectTransform>());

        private LayoutElement LayoutElement => _layoutElement ?? (_layoutElement = GetComponent<LayoutElement>());

        /// <summary>
        /// ストーリーId.
        /// </summary>
        public int StoryId { get; private set; }

        /// <summary>
        /// Unity runs this as a coroutine when the item starts; the loop never exits by itself and
        /// ends only when Unity stops the coroutine, for example when the object is disabled or
        /// destroyed.
        /// </summary>
        private IEnumerator Start()
        {
            while (true)
            {
                // Both rects are converted into the same viewport coordinates, so they can be
                // compared even though the mask and the item have different parents.
                var maskRect = ComputeViewRect(ParentMask.rectTransform);
                var rect = ComputeViewRect(RectTransform);
                if (maskRect.Overlaps(rect))
                {
                }

                // Polls every 0.1 seconds instead of every frame; WaitForSeconds uses scaled time,
                // so the loop stalls while Time.timeScale is 0.
                yield return new WaitForSeconds(0.1f);
            }
        }

        /// <summary>
        /// Returns a rect in the canvas camera's viewport space built from the four corners of
        /// transform. With margin 0, the default used by every call here, the world corners are
        /// used directly. Otherwise the local corners are shifted by margin and mapped to world
        /// space with this item's localToWorldMatrix.
        /// </summary>
        private Rect ComputeViewRect(RectTransform transform, int margin = 0)
        {
            // Unity's corner getters fill exactly four entries, in the order bottom-left,
            // top-left, top-right, bottom-right.
            var corners = new Vector3[4];
            if (margin == 0)
            {
                transform.GetWorldCorners(corners);
            }
            else
            {
                transform.GetLocalCorners(corners);
                corners[0] += new Vector3(-margin, margin);
                corners[1] += new Vector3(margin, margin);
                corners[2] += new Vector3(margin, -margin);
                corners[3] += new Vector3(-margin, -margin);
                for (var i = 0; i < corners.Length; i++)
                {
                    corners[i] = RectTransform.localToWorldMatrix.MultiplyPoint(corners[i]);
                }
            }

            // Each world corner is projected to viewport space, where x and y run from 0 to 1
            // across the camera view, and its depth is dropped.
            var viewportPoints = corners.Select(a => Canvas.worldCamera.WorldToViewportPoint(a))
                .Select(a => new Vector2(a.x, a.y)).ToArray();

            return RectUtil.GenerateSmallestRectContains(viewportPoints);
        }

        /// <summary>
        /// 表示設定.
        /// </summary>
        /// <param name="story">ストーリー.</param>
        /// <param name="status">ストーリーのステータス.</param>
        /// <param name="onClickedDetailCallback">詳細ボタンをタップした際のコールバック.</param>
        /// <param name="onClickedCallback">読むボタンをタップした際のコールバック.</param>
        public void Set(Story story, Status status, Action<Story> onClickedDetailCallback, Action<Story> onClickedCallback)
        {
            StoryId = story.Id;
            gameObject.SetActive(true);
            // With a subtitle, title "A" and subtitle "B" become A, a line break, then B; a null
            // or empty subtitle shows the title alone.
            if (!string.IsNullOrEmpty(story.SubTitle))
            {
                var builder = new StringBuilder();
                builder.Append(story.Title);
                builder.AppendLine();
                builder.Append(story.SubTitle);
                _title.text = builder.ToString();
            }
            else
            {
                _title.text = story.Title;
            }

            UpdateStatus(status);
            // Listeners are cleared before adding, so when the item is reused for another story
            // its buttons fire only the new story's callbacks.
            _detailButton.onClick.RemoveAllListeners();
            _detailButton.onClick.AddListener(() =>
            {
                onClickedDetailCallback(story);
            });
            _readButton.onClick.RemoveAllListeners();
            _readButton.onClick.AddListener(() =>
            {
                onClickedCallback(story);
            });
        }

        /// <summary>
        /// ステータスを更新する.
        /// </summary>
        /// <param name="status">ステータス.</param>
        public void UpdateStatus(Status status)
        {
            // Any Status value outside these three cases leaves the current sprite unchanged.
            switch (status)
            {
                case Status.Locked:
                    _statusImage.sprite = _lockedSprite;
                    break;
                case Status.UnlockedAndUnread:
                    _statusImage.sprite = _unlockedAndUnreadSprite;
                    break;
                case Status.Read:
                    _statusImage.sprite = _readSprite;
                    break;
            }
        }
    }
}
