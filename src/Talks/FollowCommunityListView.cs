/*
 * Rebuilds the followed-communities list from scratch on every Show, each row opening the shared
 * community view, and destroys the rows again when disabled.
 */
using Lorderix.API.Communities;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Lorderix.Talks
{
	public class FollowCommunityListView : MonoBehaviour
	{
		#region Serialize Fields

		[SerializeField]
		private ScrollRect _scrollRect;
		[SerializeField]
		private GameObject _itemPrefab;

		[SerializeField]
		private CommunityView _communityView;

		[SerializeField]
		private GameObject _emptyMessage;

		#endregion

		#region Private Fields

		private Toggle _toggle;
		private Toggle Toggle
		{
			get
			{
				return _toggle ?? (_toggle = GetComponent<Toggle>());
			}
		}

		#endregion

		#region Public Methods

		public void Show (List<ViewCommunity> communities)
		{
			// Old rows are destroyed first, so repeated Show calls don't pile up rows.
			DestroyItems();

			foreach (var viewCommunity in communities)
			{
				var item = Instantiate<GameObject>(_itemPrefab);
				item.transform.SetParent(_scrollRect.content, false);

				var communityListItem = item.GetComponent<FollowCommunityListItem>();
				var community = viewCommunity.Community;
				// Only the Community is captured for the click, and this view's own type is passed
				// on as where the community view came from.
				communityListItem.Show(viewCommunity, () => OnClickedCommunity(community));
			}

			_emptyMessage.SetActive(_scrollRect.content.childCount == 0);

			gameObject.SetActive(true);
			// Turns on this view's Toggle after activating it, as the other list views do.
			Toggle.isOn = true;
		}

		private void OnClickedCommunity (Community community)
		{
			_communityView.Show(community, GetType());
		}

		private void OnDisable ()
		{
			DestroyItems();
		}

		private void DestroyItems ()
		{
			foreach (Transform child in _scrollRect.content.transform)
			{
				Destroy(child.gameObject);
			}
		}

		#endregion
	}
}
