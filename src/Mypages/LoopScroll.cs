/*
 * Makes the children of a horizontal ScrollRect wrap around while dragging, so they appear as an
 * endless loop. Start makes scrolling unrestricted without inertia, hooks the Drag event and runs
 * Execute once. Each Execute reads the viewport edges in content space and sorts the children left
 * to right. It then shifts the whole set back by whole steps if it has slid entirely past the
 * viewport, and moves surplus children from the crowded side to the other end. Vertical
 * ScrollRects are not rearranged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lorderix.Mypages
{
	[RequireComponent(typeof(ScrollRect))]
	public class LoopScroll : MonoBehaviour
	{
		ScrollRect _scrollRect;
		/// <summary>
		/// Fetched lazily and cached. RequireComponent ensures the ScrollRect exists on this
		/// object.
		/// </summary>
		ScrollRect ScrollRect { get { return _scrollRect ?? (_scrollRect = GetComponent<ScrollRect>()); } }

		// 初期化
		void Start()
		{
			// Viewportの慣性を切る
			ScrollRect.movementType = ScrollRect.MovementType.Unrestricted;
			ScrollRect.inertia = false;

			// ユーザー操作を登録
			var entryScrolling = new EventTrigger.Entry();
			entryScrolling.eventID = EventTriggerType.Drag;
			entryScrolling.callback.AddListener(OnDrag);

			var eventTrigger = gameObject.AddComponent<EventTrigger>();
			eventTrigger.triggers.Add(entryScrolling);

			// 何がユーザーの手元にくるか準備させる
			Execute();
		}

		void OnDrag(BaseEventData eventData)
		{
			// Rearranging on every drag event keeps children placed ahead of the viewport as the
			// content moves.
			Execute();
		}

		void Execute()
		{
			// Viewportの判定
			Vector2 viewportLeftTop;
			Vector2 viewportRightBottom;

			GetViewportLocalCorners(out viewportLeftTop, out viewportRightBottom);

			// コンテンツの中のコンテントを配列化
			var rtChildren = new List<RectTransform>();
			foreach (RectTransform child in ScrollRect.content)
			{
				rtChildren.Add(child);
			}

			if (ScrollRect.horizontal)
			{
				// Viewportから見て左から右にならび直し
				rtChildren.Sort((RectTransform l, RectTransform r) =>
				{
					// Sorting by local x gives the order that FittedViewportX and AdjustOverItem
					// rely on for first, last and index positions.
					return l.localPosition.x.CompareTo(r.localPosition.x);
				});

				// ビューポートを超えた場合の最初と最後のアイテムの配置を再調整
				FittedViewportX(rtChildren, viewportLeftTop.x, viewportRightBottom.x);

				// ビューポートに収まっていないものの配置を再調整
				AdjustOverItem(rtChildren, viewportLeftTop.x, viewportRightBottom.x);
			}
		}

		// ビューポートの情報をコンテンツのローカルで取得
		void GetViewportLocalCorners(out Vector2 leftTop, out Vector2 rightBottom)
		{
			var corners = new Vector3[4];
			ScrollRect.viewport.GetWorldCorners(corners);
			// Corners 0 and 3 are the bottom-left and bottom-right world corners, so only their x
			// values are used here, as the viewport's left and right edges in content space.
			leftTop = ScrollRect.content.InverseTransformPoint(corners[0]);
			rightBottom = ScrollRect.content.InverseTransformPoint(corners[3]);
		}

		// 左右が画面端に収まっているか
		void FittedViewportX(List<RectTransform> children, float viewportMinX, float viewportMaxX)
		{
			if (children == null || children.Count == 0)
			{
				return;
			}

			var first = children.First();
			var last = children.Last();
			// The step for shifting the group is the distance from the first child's offsetMax x
			// to the last child's offsetMin x. For example, 300 and 900 give a step of 600.
			var spaceSize = last.offsetMin.x - first.offsetMax.x;

			if (first.offsetMin.x > viewportMaxX)
			{
				// 先頭の要素の左端が最大値よりも大きい場合
				var l1 = first.offsetMin.x - viewportMaxX;
				// The shift is rounded up to whole steps: an overshoot of 700 with a step of 600
				// moves every child left by 1200, bringing the group back over the viewport.
				var l2 = Mathf.Ceil(l1 / spaceSize) * spaceSize;

				foreach (var r in children)
				{
					r.localPosition = new Vector3(r.localPosition.x - l2, r.localPosition.y, r.localPosition.z);
				}
			}
			else if (last.offsetMax.x < viewportMinX)
			{
				// 最後の要素の右端が最小値よりも小さい場合
				var l = viewportMinX - last.offsetMax.x;
				// Same rounding in the other direction: children are moved right by whole steps
				// until the last right edge is no longer left of the viewport.
				var l2 = Mathf.Ceil(l / spaceSize) * spaceSize;

				foreach (var r in children)
				{
					r.localPosition = new Vector3(r.localPosition.x + l2, r.localPosition.y, r.localPosition.z);
				}
			}
		}

		// 前後がviewport自体からはみ出ているところに
		// 対象の半分くらいを動かす
		void AdjustOverItem(List<RectTransform> children, float viewportMinX, float viewportMaxX)
		{
			// ビューポートに対して、最小より前、最大より後ろに何アイテム余ってるかカウント
			var countForward = children.Where((RectTransform a) => a.localPosition.x < viewportMinX).Count();
			var countBack = children.Where((RectTransform a) => a.localPosition.x > viewportMaxX).Count();

			var count = (countForward - countBack) / 2;
			if (count > 0)
			{
				var last = children.Last();
				for (int j = 0; j < count; j++)
				{
					var child = children[j];
					var spaceW = child.rect.width;
					// Each moved child is placed half its width past the current end's offsetMax,
					// and then becomes the new end so the next one chains after it.
					var nextPosX = last.offsetMax.x + spaceW / 2;
					child.localPosition = new Vector3(nextPosX, child.localPosition.y, child.localPosition.z);
					last = child; // 一個前のやつを次に
				}
			}
			else if (count < 0)
			{
				count = -count;
				var first = children.First();
				for (int j = 0; j < count; j++)
				{
					// Walks from the rightmost child backward, placing each half its width before
					// the current front, which it then becomes.
					var child = children[children.Count - j - 1];
					var spaceW = child.rect.width;
					var nextPosX = first.offsetMin.x - spaceW / 2;
					child.localPosition = new Vector3(nextPosX, child.localPosition.y, child.localPosition.z);
					first = child;
				}
			}
		}
	}
}
