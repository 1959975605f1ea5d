/*
 * Builds a horizontally scrolled banner carousel and a row of toggle tabs, with one tab per
 * banner, and keeps the two in step through CenterOnScroll. Show clears and rebuilds both rows.
 * Selecting a tab centers its banner and makes it the current banner. When the scroller settles on
 * a new item, its center-change event turns the matching tab on. Update then shows the remaining
 * time of the current banner every frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Structures;

namespace Lorderix.Mypages
{
	public class BannerList : MonoBehaviour
	{
		[SerializeField]
		GameObject _itemPrefab;

		[SerializeField]
		GameObject _listButtonPrefab;

		[SerializeField]
		ScrollRect _scrollRect;

		[SerializeField]
		GridLayoutGroup _gridLayoutGroup;

		[SerializeField]
		CenterOnScroll _centerOnScroll;

		[SerializeField]
		Text _remainingTimeText;

		List<ViewBanner> _banners;
		ViewBanner _currentBanner;
		/// <summary>
		/// Maps each banner item GameObject to its tab, so a center change reported by the scroller
		/// can find which toggle to turn on.
		/// </summary>
		Dictionary<GameObject, Toggle> _scrollButtons = new Dictionary<GameObject, Toggle>();

		void Update()
		{
			if (_currentBanner != null)
			{
				_remainingTimeText.gameObject.SetActive(_currentBanner.Limited);
				_remainingTimeText.text = BuildRemainingTimeText(_currentBanner);
			}
		}

		public void Show(List<ViewBanner> banners, bool eventJoinable)
		{
			// With an empty list the whole object is hidden and the previously built items are
			// left untouched.
			if (!banners.Any())
			{
				gameObject.SetActive(false);
				return;
			}

			gameObject.SetActive(true);

			_banners = banners;

			// BannerListが複数張られたときの考慮から、
			// 一旦Listeneresをリセット
			_centerOnScroll.OnChangedCenter.RemoveAllListeners();
			_centerOnScroll.OnChangedCenter.AddListener(OnChangedCenter);

			// Destroy takes effect at the end of the frame, so old children still exist while the
			// new ones are added below.
			ClearList();

			float posX = 0f;
			bool setFirstCenter = true;
			foreach (var item in banners.Select((v, i) => new { v = v, i = i }))
			{
				// Content：ビューワーに表示
				GameObject itemGob = Instantiate(_itemPrefab);
				itemGob.transform.SetParent(_scrollRect.content, false);
				RectTransform rectTrans = itemGob.GetComponent<RectTransform>();
				rectTrans.anchoredPosition = new Vector2(posX, rectTrans.anchoredPosition.y);
				// Items are laid side by side by accumulated width: with width 300 the first sits
				// at x 0, the second at 300 and the third at 600.
				posX += rectTrans.rect.width;

				// 下部のバナー情報の切替タブ
				GameObject listButtonGob = Instantiate(_listButtonPrefab);
				listButtonGob.transform.SetParent(_gridLayoutGroup.transform, false);
				Toggle listButton = listButtonGob.GetComponent<Toggle>();
				listButton.group = _gridLayoutGroup.GetComponent<ToggleGroup>();

				// Each listener captures its own index, so a tab always selects the banner at its
				// position in the list.
				var toggleIndex = item.i;
				listButton.onValueChanged.AddListener(
					(bool selected) =>
					{
						if (selected)
						{
							// This centers the banner without easing. CenterOnScroll's same-target
							// guard keeps it from re-raising the event that turned this tab on.
							_centerOnScroll.SetCenterFast(rectTrans);
							_currentBanner = _banners[toggleIndex];
						}
					});

				_scrollButtons.Add(itemGob, listButton);

				// バナー情報
				BannerItem item2 = itemGob.GetComponent<BannerItem>();
				item2.Set(item.v.Banner, eventJoinable);

				// The item is already registered in _scrollButtons, so centering the first banner
				// raises the center-change event. That event can turn its tab on, and the tab's
				// listener then sets the current banner.
				if (setFirstCenter)
				{
					_centerOnScroll.SetCenterFast(rectTrans);
					setFirstCenter = false;
				}
			}
		}

		/// <summary>
		/// Called by CenterOnScroll with the newly centered child. Children that Show did not
		/// create are ignored.
		/// </summary>
		void OnChangedCenter(RectTransform center)
		{
			Toggle _t;
			if (_scrollButtons.TryGetValue(center.gameObject, out _t))
			{
				_t.isOn = true;
			}
		}

		void ClearList()
		{
			// 切替ボタン
			foreach (Transform t in _gridLayoutGroup.transform)
			{
				Destroy(t.gameObject);
			}

			// Content
			foreach (Transform t in _scrollRect.content)
			{
				Destroy(t.gameObject);
			}

			_scrollButtons.Clear();
		}

		string BuildRemainingTimeText(ViewBanner banner)
		{
			int timeColon = banner.CurrentRemainingSeconds;

			// Example: 5430 seconds gives 1 hour 30 minutes. Below an hour, minute 0 is raised to
			// 1, so 45 seconds shows 1 minute. Zero or less shows the ended message.
			if (timeColon >= 3600)
			{
				var h = timeColon / 3600;
				var m = timeColon / 60 % 60;
				return "のこり " + h + "時間" + m + "分";
			}
			else if (timeColon > 0)
			{
				var m = timeColon / 60 % 60;
				m = m > 0 ? m : 1;
				return "のこり " + m + "分";
			}
			else
			{
				return "終了しました";
			}
		}
	}
}
