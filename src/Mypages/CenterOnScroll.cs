/*
 * Snaps a horizontal ScrollRect so one content child lines up with the viewport, and reports each
 * change of the centered child. When a drag ends, it picks the child whose pivot is nearest the
 * viewport center. It raises OnChangedCenter only if that child differs from the stored one, then
 * eases the content there with iTween. SetCenter and SetCenterFast do the same for a given child,
 * the latter moving at once. Vertical ScrollRects are not moved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lorderix.Mypages
{
	[RequireComponent(typeof(ScrollRect))]
	public class CenterOnScroll : MonoBehaviour
	{
		[System.Serializable]
		public class RectTransformEvent : UnityEngine.Events.UnityEvent<RectTransform> { }

		[SerializeField]
		ScrollRect _scrollRect;
		public RectTransformEvent OnChangedCenter;
		RectTransform _centerTransform;
		/// <summary>
		/// Falls back to this object's ScrollRect when none was assigned in the inspector.
		/// RequireComponent ensures one is present.
		/// </summary>
		ScrollRect ScrollRect { get { if (_scrollRect == null) { _scrollRect = GetComponent<ScrollRect>(); } return _scrollRect; } }
		public RectTransform CenterTransform { get { return _centerTransform; } }

		void Start()
		{
			//EventTriggerがついていなければ追加
			var eventTrigger = ScrollRect.gameObject.GetComponent<EventTrigger>();
			if (eventTrigger == null)
			{
				// An existing EventTrigger is reused, and one is added only when absent, so the
				// snap needs no extra scene setup.
				eventTrigger = ScrollRect.gameObject.AddComponent<EventTrigger>();
			}

			// EventTriggerのエントリー登録
			var entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.EndDrag;
			entry.callback.AddListener(OnEndDrag);
			eventTrigger.triggers.Add(entry);
		}

		// ドラッグ終了時にどのアイテムを中心にすればいいか計算
		void OnEndDrag(BaseEventData eventData)
		{
			// With no children there is nothing to center, so the stored center and inertia are
			// left as they are.
			if (ScrollRect.content.childCount == 0)
			{
				return;
			}

			// コンテンツの中のコンテントを配列化
			var rtChildren = new System.Collections.Generic.List<RectTransform>();
			foreach (RectTransform child in ScrollRect.content)
			{
				rtChildren.Add(child);
			}

			// ViewPortの中心位置
			var viewPortCenterPos = ScrollRect.viewport.TransformPoint(ScrollRect.viewport.rect.center);

			// 一番近いコンテント
			if (ScrollRect.horizontal)
			{
				rtChildren.Sort((RectTransform l, RectTransform r) =>
				{
					// Compares the world-space x of each child's pivot with the viewport center,
					// so the first element after sorting is the nearest child.
					var diffLeft = Mathf.Abs(viewPortCenterPos.x - l.position.x);
					var diffRight = Mathf.Abs(viewPortCenterPos.x - r.position.x);
					return diffLeft.CompareTo(diffRight);
				});

				var f = rtChildren.First();
				ChangeCenter(f);
				MoveXEasing(_centerTransform);
			}

			// Inertia is turned off so the content does not keep sliding once the snap has been
			// chosen.
			ScrollRect.inertia = false;
		}

		void MoveXEasing(RectTransform rectTransform)
		{
			float contentPosX;

			var p = rectTransform.anchoredPosition.x;
			var w = rectTransform.rect.width;
			var pivot = rectTransform.pivot.x;

			// The content moves to minus (anchored x minus width times pivot). For example, a
			// child at x 600 with width 300 and pivot 0.5 gives 450, so the content goes to local
			// x -450.
			contentPosX = p - (w * pivot);
			contentPosX = -contentPosX;

			var hash = new System.Collections.Hashtable();
			hash.Add("x", contentPosX);
			hash.Add("islocal", true);
			hash.Add("time", 0.4f);
			// The 0.4 second tween works in local coordinates, matching the local position that
			// MoveX sets directly.
			iTween.MoveTo(ScrollRect.content.gameObject, hash);
		}

		void MoveX(RectTransform rectTransform)
		{
			float contentPosX;

			var p = rectTransform.anchoredPosition.x;
			var w = rectTransform.rect.width;
			var pivot = rectTransform.pivot.x;

			contentPosX = p - (w * pivot);
			contentPosX = -contentPosX;

			var newPos = ScrollRect.content.localPosition;
			newPos.x = contentPosX;
			ScrollRect.content.localPosition = newPos;
		}

		void ChangeCenter(RectTransform target)
		{
			// The guard stops the event when the same child is centered again. This breaks the
			// cycle in which the event turns a tab on and the tab then re-centers that child.
			if (_centerTransform != target)
			{
				_centerTransform = target;
				OnChangedCenter.Invoke(target);
			}
		}

		public void SetCenter(RectTransform target)
		{
			if (ScrollRect.horizontal)
			{
				ChangeCenter(target);
				MoveXEasing(target);
			}
		}

		public void SetCenterFast(RectTransform target)
		{
			if (ScrollRect.horizontal)
			{
				ChangeCenter(target);
				MoveX(target);
			}
		}
	}
}
