/*
 * Row for one community in a scrolling list. Show fills the title with the response count, the
 * description and the update time, and rebinds three buttons. SetFollowed flips the follow
 * indicators, and the search filter hides the row by its name text. Activate and Deactivate switch
 * the icon loader on and off. Activate reads the community stored by Show, so Show must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Talks
{
	public class CommunityListItem : ScrollRectDeactivatorItem
	{
		#region Serialize Fields

		[SerializeField]
		private AsyncTextureLoader _communityIcon;

		[SerializeField]
		private Text _communityName;

		[SerializeField]
		private Text _communityDescription;

		[SerializeField]
		private Text _updatedAt;

		[SerializeField]
		private Button _followButton;

		[SerializeField]
		private Button _unfollowButton;

		[SerializeField]
		private Button _showCommunityButton;

		[SerializeField]
		private GameObject _followingImageObject;

		[SerializeField]
		private GameObject _notFollowingImageObject;

		#endregion

		#region Private Fields

		private int _characterId;
		private Community _community;

		#endregion

		#region Public Methods

		public void Show (Community community, Action onClickedShowCommunityButton, Action onClickedFollowButton)
		{
			_community = community;
			_communityName.text = community.Title + "(" + community.ResponseCount + ")";
			_communityDescription.text = community.Description;
			_updatedAt.text = "更新：" + community.UpdatedAt.ToString("M月d日 HH:mm");
			// Rows are reused across Show calls, so old listeners are cleared first; otherwise one
			// click would fire every past callback.
			_followButton.onClick.RemoveAllListeners();
			_followButton.onClick.AddListener(()  => onClickedFollowButton());
			_unfollowButton.onClick.RemoveAllListeners();
			// Follow and unfollow fire the same callback, and the caller decides which way to go.
			_unfollowButton.onClick.AddListener(()  => onClickedFollowButton());
			_showCommunityButton.onClick.RemoveAllListeners();
			_showCommunityButton.onClick.AddListener(()  => onClickedShowCommunityButton());
		}

		public void SetFollowed (bool isFollowing)
		{
			_followingImageObject.SetActive(isFollowing);
			_notFollowingImageObject.SetActive(!isFollowing);
		}

		public void SetActiveBySearchHit (string searchWord)
		{
			// Matches against the displayed text, count suffix included, so "Cats(12)" is hit by
			// "12". An empty word keeps every row visible.
			gameObject.SetActive(_communityName.text.Contains(searchWord));
		}

		public override void Activate ()
		{
			_communityIcon.RequestedAsset = _community.ImageAsset;
			_communityIcon.enabled = true;
		}

		public override void Deactivate ()
		{
			_communityIcon.enabled = false;
		}

		#endregion
	}
}
