/*
 * Rebuilds a scroll list of limited cards from an index response and opens the detail view for a
 * clicked card, passing it the same response for its lookups. Closing hides the view and removes
 * its controller from the app.
 */
using Lorderix.API.Event.LimitedCards;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventLimitedCardLists
{
	public class EventLimitedCardListView : MonoBehaviour
	{
		[SerializeField] private EventLimitedCardListController _controller;
		[SerializeField] private CardDetailView _cardDetailView;
		[SerializeField] private GameObject _itemPrefab;
		[SerializeField] private ScrollRect _scrollRect;
		private IndexResponse _indexResponse;

		public void Show(IndexResponse response)
		{
			_indexResponse = response;
			// Destroy takes effect at the end of the frame, so the old items stay in the hierarchy
			// beside the new ones until then.
			foreach (Transform child in _scrollRect.content)
			{
				Destroy(child.gameObject);
			}

			foreach (var card in response.Cards)
			{
				var work = Instantiate(_itemPrefab);
				var listItem = work.GetComponent<LimitedCardListItem>();
				listItem.Show(card, OnClickedDetailButton);
				listItem.transform.SetParent(_scrollRect.content, false);
			}
		}

		private void OnClickedDetailButton(ViewCardMaster card)
		{
			_cardDetailView.gameObject.SetActive(true);
			_cardDetailView.Show(card, _indexResponse);
		}

		public void OnClickedCloseButton()
		{
			gameObject.SetActive(false);
			AppApplication.RemoveController(_controller);
		}
	}
}
