/*
 * Pages through a fixed number of event rule images, with one toggle per page as a position
 * marker. Show rebuilds the toggles and displays the current page, the forward and back buttons
 * wrap around, and close hides the view and removes its controller.
 */
using UnityEngine;

namespace Lorderix.EventRules
{
	public class EventRuleView : MonoBehaviour
	{
		[SerializeField] private EventRuleController _controller;
		[SerializeField] private AsyncImageLoader _eventRuleImage;
		[SerializeField] private GameObject _rulePositionImagePrefab;
		[SerializeField] private RectTransform _rulePositionParent;
		/// <summary>
		/// Show does not reset this, so reopening the view returns to the last page viewed.
		/// </summary>
		private int _currentRuleIndex;
		private int _ruleImageCountMax = 4;

		public void Show()
		{
			foreach (Transform child in _rulePositionParent)
			{
				Destroy(child.gameObject);
			}

			for (var i = 0; i < _ruleImageCountMax; i++)
			{
				var obj = Instantiate(_rulePositionImagePrefab);
				obj.transform.SetParent(_rulePositionParent, false);
			}
			ShowRuleImage(_currentRuleIndex);
			gameObject.SetActive(true);
		}

		private void ShowRuleImage(int index)
		{
			// Image numbers are one-based: page index 0 loads image 1.
			_eventRuleImage.RequestedAsset = Tutorial.GetStillImageAsset(Tutorial.Type.Event, index + 1);
			ChangeRulePositionImage(index);
		}

		private void ChangeRulePositionImage(int index)
		{
			foreach (RectTransform rulePositionChild in _rulePositionParent)
			{
				rulePositionChild.GetComponent<UnityEngine.UI.Toggle>().isOn = rulePositionChild.GetSiblingIndex() == index;
			}
		}

		public void OnClickedRuleForwardButton()
		{
			// Wraps forward: with 4 pages, index 3 goes to 0.
			_currentRuleIndex = (_currentRuleIndex + 1) % _ruleImageCountMax;
			ShowRuleImage(_currentRuleIndex);
		}

		public void OnClickedRuleBackButton()
		{
			// Adding the count before the modulo keeps the result non-negative: index 0 becomes (0
			// - 1 + 4) % 4 = 3.
			_currentRuleIndex = (_currentRuleIndex - 1 + _ruleImageCountMax) % _ruleImageCountMax;
			ShowRuleImage(_currentRuleIndex);
		}

		public void OnClickedCloseButton()
		{
			gameObject.SetActive(false);
			AppApplication.RemoveController(_controller);
		}

		public void OnClickedDetailButton()
		{
			Application.OpenURL(GameKit.UrlUtil.Combine(AppConfig.APIBaseURL, "web_browser/events/helps"));
		}
	}
}
