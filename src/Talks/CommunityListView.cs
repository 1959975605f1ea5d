/*
 * Shows all communities, newest update first, and reuses row components between calls. Show trims
 * or grows the pool to the community count, rebinds each row, marks followed ones, reapplies the
 * last search and hands the rows to the scroll deactivator. A follow tap checks the locally kept
 * id list and sends a follow or unfollow request. The list and the row change only in the server
 * reply.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lorderix.API.Communities;
using System;
using System.Linq;
using GameKit;

namespace Lorderix.Talks
{
	public class CommunityListView : MonoBehaviour
	{
		#region Serialize Fields

		[SerializeField]
		private ScrollRect _scrollRect;
		[SerializeField]
		private ScrollRectDeactivator _scrollRectDeactivator;
		[SerializeField]
		private GameObject _itemPrefab;
		[SerializeField]
		private CommunityView _communityView;
		[SerializeField]
		private InputField _searchInputField;
		/// <summary>
		/// Ids of followed communities. They are set on each Show and kept in step with follow and
		/// unfollow replies, and stay null until Show runs.
		/// </summary>
		private List<int> _followingCommunityIds;

		#endregion

		#region Private Methods

		private List<CommunityListItem> _communityListItems = new List<CommunityListItem>();
		private Toggle _toggle;
		private string _lastSearchWord = string.Empty;

		private Toggle Toggle
		{
			get
			{
				return _toggle ?? (_toggle = GetComponent<Toggle>());
			}
		}

		#endregion

		#region Public Methods

		public void Show (List<UserCommunity> followingCommunities, List<Community> communities)
		{
			// Surplus rows leave the list and their GameObjects are destroyed, so they do not stay
			// under the content.
			if (_communityListItems.Count > communities.Count)
			{
				for (int i = communities.Count; i < _communityListItems.Count; i++)
				{
					Destroy(_communityListItems[i].gameObject);
				}
				_communityListItems.RemoveRange(communities.Count, _communityListItems.Count - communities.Count);
			}

			// Grows the pool up to the community count; with the trim above, the pool now matches
			// communities.Count. For example, 5 rows and 3 communities leave 3, and 2 rows and 4
			// communities add 2.
			for (int i = _communityListItems.Count; i < communities.Count; i++)
			{
				var item = Instantiate<GameObject>(_itemPrefab);
				item.transform.SetParent(_scrollRect.content, false);

				var listItem = item.GetComponent<CommunityListItem>();
				_communityListItems.Add(listItem);
			}

			var communityItems = new List<ScrollRectDeactivatorItem>();
			_followingCommunityIds = followingCommunities.Select(a => a.CommunityId).ToList();
			// Rows are bound in this sorted order, so a row's index follows update time, not input
			// order.
			var sortedCommunities = communities.OrderByDescending(a => a.UpdatedAt).ToList();
			for (int i = 0; i < sortedCommunities.Count; i++)
			{
				var community = sortedCommunities[i];
				var item = _communityListItems[i];
				item.Show(community, () => OnClickedCommunity(community), () => OnClickedFollowButton(community, item));
				var isFollowing = _followingCommunityIds.Contains(community.Id);
				item.SetFollowed(isFollowing);
				communityItems.Add(item);
			}

			// Reapplies the saved search word so the filter survives a refresh, before the rows go
			// to CreateList.
			SearchCommunity(_lastSearchWord);

			_scrollRectDeactivator.CreateList(communityItems);
			gameObject.SetActive(true);
			Toggle.isOn = true;
		}

		private void OnClickedCommunity (Community community)
		{
			_communityView.Show(community, GetType());
		}

		private void OnClickedFollowButton (Community community, CommunityListItem item)
		{
			// The local id list decides whether this tap follows or unfollows, not the row's
			// icons.
			if (_followingCommunityIds.Contains(community.Id))
			{
				var request = new UnfollowRequest(community.Id);
				AppSceneController.CommunicateServer<UnfollowResponse>(request, response =>
				{
					_followingCommunityIds.Remove(community.Id);
					item.SetFollowed(false);
				});
			}
			else
			{
				var request = new FollowRequest(community.Id);
				AppSceneController.CommunicateServer<FollowResponse>(request, response =>
				{
					_followingCommunityIds.Add(community.Id);
					item.SetFollowed(true);
				});
			}
		}

		public void OnClickedSearchButton ()
		{
			_lastSearchWord = _searchInputField.text;
			SearchCommunity(_lastSearchWord);
		}

		private void SearchCommunity (string searchWord)
		{
			foreach (var communityListItem in _communityListItems)
			{
				communityListItem.SetActiveBySearchHit(searchWord);
			}
		}

		#endregion
	}
}
