/*
 * Fills one followed-community row with its icon, title, update time, last message and unread
 * mark, and rebinds its button to the given callback.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using Lorderix.Structures;

namespace Lorderix.Talks
{
	public class FollowCommunityListItem : MonoBehaviour
	{
		#region Serialize Fields

		[SerializeField]
		private AsyncTextureLoader _asyncTextureLoader;

		[SerializeField]
		private Text _name;

		[SerializeField]
		private Text _lastLogin;

		[SerializeField]
		private Text _lastPost;

		[SerializeField]
		private GameObject _unreadMark;

		[SerializeField]
		private Button _showCommunityChatButton;

		#endregion

		#region Public Methods

		public void Show (ViewCommunity community, Action onClickedCommunity)
		{
			gameObject.SetActive(true);
			_asyncTextureLoader.RequestedAsset = community.Community.ImageAsset;
			_name.text = community.Community.Title;
			_lastLogin.text = "更新：" + community.Community.UpdatedAt.ToString("M月d日 HH:mm");
			// Hides the message container when LastMessage is empty, while the text itself shows
			// ShortLastMessage.
			_lastPost.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(community.LastMessage));
			_lastPost.text = community.ShortLastMessage;
			var communityOrderNum = LastReadTalkResponseOrderNum.SharedInstance.GetCommunityOrderNum(community.Community.Id);
			// Shown when the last response's OrderNum exceeds the stored read OrderNum. For
			// example, 20 against 18 shows it and 18 against 18 hides it; with no last response
			// there is no mark.
			_unreadMark.gameObject.SetActive(community.LastResponse != null && community.LastResponse.OrderNum > communityOrderNum);
			_showCommunityChatButton.onClick.RemoveAllListeners();
			_showCommunityChatButton.onClick.AddListener(()  => onClickedCommunity());
		}

		#endregion
	}
}
