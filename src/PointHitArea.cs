/*
 * Places one marker object per hit-area group over a Live2d model every frame. Update keeps the
 * controller's hit-area rectangles whose names were given in Set and clamps them to a touch area.
 * It pushes each rectangle's point away from the rectangles of other groups, then averages the
 * points of each group to place that group's marker. Markers are created once and destroyed by
 * Hide, which also clears the controller so Update stops. GetNearestHitAreaName maps a screen
 * position to the group name of the closest marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Live2d;

namespace Lorderix
{
	public class PointHitArea : MonoBehaviour
	{
		[SerializeField] private Camera _camera;

		[SerializeField] private GameObject _prefab;

		[SerializeField] private RectTransform _touchClampArea;

		private Live2dController _controller;
		/// <summary>
		/// Maps a group key to its marker; null until the first Update with an initialized
		/// controller, and null again after Hide.
		/// </summary>
		private Dictionary<string, GameObject> _groupImageMap;

		private string[] _targetHitArea;

		public void Set(Live2dController controller, string[] targetHitArea)
		{
			_controller = controller;
			_targetHitArea = targetHitArea;
		}

		public void Hide()
		{
			_controller = null;

			if (_groupImageMap != null)
			{
				foreach (var entry in _groupImageMap)
				{
					Destroy(entry.Value);
				}

				_groupImageMap = null;
			}
		}

		public string GetNearestHitAreaName(Vector3 screenPos, float maxDistance = float.MaxValue)
		{
			if (_groupImageMap == null)
			{
				return null;
			}

			// Converts into this object's local space so the point can be compared with the
			// markers' localPosition.
			var worldPos = transform.worldToLocalMatrix.MultiplyPoint(_camera.ScreenToWorldPoint(screenPos));

			// Sorting by distance and taking the first entry picks the closest marker.
			var nearestEntry = _groupImageMap.OrderBy(a => Vector3.Distance(a.Value.transform.localPosition, worldPos)).First();

			var distance = Vector2.Distance(nearestEntry.Value.transform.localPosition, worldPos);

			if (distance > maxDistance)
			{
				return null;
			}

			// The marker's group key is translated through GroupNameMap into the returned name.
			return Live2dAsset.GroupNameMap[nearestEntry.Key];
		}

		void Update()
		{
			if (_controller && _controller.IsInitialized)
			{
				var filteredHitArea = _controller.GetHitAreaIdRectMap().Where(a => _targetHitArea
					.Contains(Live2dAsset.IdNameMap[a.Key])).ToArray();

				// The world corners of the clamp area give its bounding box, and every rectangle
				// is clamped into that box.
				var corners = new Vector3[4];
				_touchClampArea.GetWorldCorners(corners);
				var minX = corners.Min(a => a.x);
				var minY = corners.Min(a => a.y);
				var maxX = corners.Max(a => a.x);
				var maxY = corners.Max(a => a.y);

				Rect[] rects = filteredHitArea
					.Select(a => a.Value)
					.Select(a => ClampRect(a, minX, minY, maxX, maxY))
					.ToArray();

				var groups = filteredHitArea
					.Select(a => Live2dAsset.IdGroupMap[a.Key])
					.ToArray();

				// resultPoints, rects and groups share indices, and the grouping loop below relies
				// on that.
				Vector2[] resultPoints = CalculatePoints(rects, groups);

				// グループ化
				Dictionary<string, List<Vector2>> groupedPoints = new Dictionary<string, List<Vector2>>();

				for (var i = 0; i < resultPoints.Length; i++)
				{
					List<Vector2> targetList;

					if (groupedPoints.TryGetValue(groups[i], out targetList))
					{
						targetList.Add(resultPoints[i]);
					}
					else
					{
						groupedPoints.Add(groups[i], new List<Vector2> { resultPoints[i] });
					}
				}

				// Markers are created only once, from the groups present in this frame.
				if (_groupImageMap == null)
				{
					_groupImageMap = new Dictionary<string, GameObject>(groupedPoints.Count);

					foreach (var entry in groupedPoints)
					{
						var go = Instantiate(_prefab);
						go.transform.SetParent(transform, false);
						go.name = entry.Key;
						_groupImageMap.Add(entry.Key, go);
					}
				}

				// 画像を設置
				foreach (var entry in groupedPoints)
				{
					var calculatedPoint =
						new Vector2(entry.Value.Average(a => a.x), entry.Value.Average(a => a.y));

					// Each marker is placed at the mean of its group's points, set as a world
					// position.
					_groupImageMap[entry.Key].transform.position = calculatedPoint;
				}
			}
		}

		static Rect ClampRect(Rect rect, float minX, float minY, float maxX, float maxY)
		{
			rect.xMin = Mathf.Clamp(rect.xMin, minX, maxX);
			rect.xMax = Mathf.Clamp(rect.xMax, minX, maxX);
			rect.yMin = Mathf.Clamp(rect.yMin, minY, maxY);
			rect.yMax = Mathf.Clamp(rect.yMax, minY, maxY);

			return rect;
		}

		/// <summary>
		/// For each rectangle, sums vectors pointing away from the rectangles of every other group,
		/// then moves the rectangle's center along that sum.
		/// </summary>
		static Vector2[] CalculatePoints(Rect[] rects, string[] groups)
		{
			var resultPoints = new Vector2[rects.Length];

			for (var i = 0; i < rects.Length; i++)
			{
				var sv = Vector2.zero;
				for (var j = 0; j < rects.Length; j++)
				{
					if (groups[i] != groups[j])
					{
						// Each term is a unit direction divided by the distance, so a rectangle 2
						// units away adds length 0.5, and nearer rectangles push harder.
						sv += (rects[i].center - rects[j].center).normalized / Vector2.Distance(rects[i].center, rects[j].center);
					}
				}

				// Acquire length to intersect the vector and the rectangle
				var x = sv.x == 0 ? float.MaxValue : Mathf.Abs(rects[i].width / sv.x / 2);
				// x and y are the scales at which sv reaches the rectangle's side or top edge from
				// its center; a zero component never limits the scale.
				var y = sv.y == 0 ? float.MaxValue : Mathf.Abs(rects[i].height / sv.y / 2);

				// For a 4-wide rectangle with sv = (1, 0): x = 2, y is unlimited and half the
				// magnitude is 0.5, so the point moves 0.5 to the right of the center.
				var maximumDis = Mathf.Min(x, y, sv.magnitude / 2);
				var v = sv * maximumDis;

				resultPoints[i] = rects[i].center + v;
			}

			return resultPoints;
		}
	}
}
