/*
 * Shows a user's profile fetched from the server and lets the viewer send a friend request or
 * break off a friendship. Show fills the texts and card images from a ShowResponse and picks which
 * login text and buttons are visible. It runs on appear and again after each successful request or
 * break-off, which re-fetch the profile so the screen reflects the new state. _targetUserId,
 * _targetUserNickname and _myFriendCountMax are set in Show and read by the button handlers.
 */
using System;
using System.Linq;
using System.Text;
using GameKit;
using Lorderix.API;
using Lorderix.API.Friendships;
using Lorderix.API.Users;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
	public class UserProfileController : AppSceneSubController
	{
		public static string SceneName
		{
			get { return "UserProfile"; }
		}

		public static ControllerParameter GenerateParameter(string userId)
		{
			return new ControllerParameter
			{
				{ "user_id", userId },
			};
		}

		[SerializeField]
		private Text _userNameText;
		[SerializeField]
		private Text _userIdText;
		[SerializeField]
		private Text _levelText;
		[SerializeField]
		private Text _friendCountText;
		[SerializeField]
		private Text _loggedAtLeftText;
		[SerializeField]
		private Text _loggedAtRightText;
		[SerializeField]
		private AsyncImageLoader _leaderCardImage;
		[SerializeField]
		private AsyncImageLoader[] _memberCardImage;
		[SerializeField]
		private Button _friendRequestButton;
		[SerializeField]
		private Button _friendBreakOffButton;
		private bool _myFriendCountMax;
		private string _targetUserId = string.Empty;
		private string _targetUserNickname = string.Empty;

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			var userId = controllerParameter.GetValue<string>("user_id");
			var request = new ShowRequest(userId);
			CommunicateServerOnWillAppear<ShowResponse>(request, response =>
			{
				Show(response);
				completion(ControllerTransitionStatus.Completed);
			}, completion);
		}

		private void Show(ShowResponse response)
		{
			// Set when FriendCount has reached MaxFriendCount; while it is set,
			// OnClickedRequestButton shows a notice instead of sending a request.
			_myFriendCountMax = (response.FriendCount >= response.MaxFriendCount);
			_targetUserId = response.TargetUser.Id;
			_targetUserNickname = response.TargetUserNickname;
			_userNameText.text = response.TargetUserNickname;
			_userIdText.text = response.SearchId;
			_levelText.text = response.TargetUser.Level.ToString();
			// Shows the target's friend count over the maximum, so for example 12 and 30 display
			// as "12/30".
			_friendCountText.text = response.TargetUserFriendCount + "/" + response.MaxFriendCount;
			_leaderCardImage.RequestedAsset = response.Deck.ViewCards.First().HalfsizeFrameImageAsset;

             // The first deck card is the leader, and the remaining cards fill _memberCardImage in
             // order. The second card goes to index 0, the third to index 1, and so on.
             foreach (var x in response.Deck.ViewCards.Skip(1).Select((v, i) => new { v, i })) {
               _memberCardImage[x.i].RequestedAsset = x.v.SquareFrameImageAsset;
            }

			// There are four layouts. Viewing oneself hides both login texts and both buttons, and
			// a friend gets the left login text and the break-off button.
			if (response.TargetUser.Id == UserService.SharedInstance.User.Id)
			{
				_loggedAtLeftText.gameObject.SetActive(false);
				_loggedAtRightText.gameObject.SetActive(false);
				_friendRequestButton.gameObject.SetActive(false);
				_friendBreakOffButton.gameObject.SetActive(false);
			}
			else if (response.MyFriend)
			{
				_loggedAtLeftText.gameObject.SetActive(true);
				_loggedAtRightText.gameObject.SetActive(false);
				_loggedAtLeftText.text = "最終ログイン：" + response.TargetUser.LoggedAt.ToFromTimeString() + "前";
				_friendRequestButton.gameObject.SetActive(false);
				_friendBreakOffButton.gameObject.SetActive(true);
			}
			else
			{
				// A request is offered only when FriendRequested is false and the target is below
				// the friend limit, as with 12 of 30. At 30 of 30, or once a request exists, the
				// login text moves to the right and no buttons are shown.
				var address = (!response.FriendRequested && response.TargetUserFriendCount < response.MaxFriendCount);
				if (address)
				{
					_loggedAtLeftText.gameObject.SetActive(true);
					_loggedAtRightText.gameObject.SetActive(false);
					_loggedAtLeftText.text = "最終ログイン：" + response.TargetUser.LoggedAt.ToFromTimeString() + "前";
					_friendRequestButton.gameObject.SetActive(true);
					_friendBreakOffButton.gameObject.SetActive(false);
				}
				else
				{
					_loggedAtLeftText.gameObject.SetActive(false);
					_loggedAtRightText.gameObject.SetActive(true);
					_loggedAtRightText.text = "最終ログイン：" + response.TargetUser.LoggedAt.ToFromTimeString() + "前";
					_friendRequestButton.gameObject.SetActive(false);
					_friendBreakOffButton.gameObject.SetActive(false);
				}
			}
		}

		public void OnClickedRequestButton()
		{
			if (_myFriendCountMax)
			{
				var sb = new StringBuilder();
				sb.AppendLine("フレンド上限に達しているため申請できません");
				sb.AppendLine("フレンドを解除してから申請してください");
				ModalDialog.ShowOK("確認", sb.ToString(), null, ModalDialog.SizeType.S);
			}
			else
			{
				var friendshipsPostRequestRequest = new PostRequestRequest(_targetUserId);
				// After the request succeeds, the profile is fetched again and redrawn, so the
				// buttons switch to match the new state.
				CommunicateServer<PostRequestResponse>(friendshipsPostRequestRequest, response =>
				{
					var usersShowRequest = new ShowRequest(_targetUserId);
					CommunicateServer<ShowResponse>(usersShowRequest, indexResponse =>
					{
						Show(indexResponse);
					});
				});
			}
		}

		public void OnClickedBreakOffButton()
		{
			// Breaking off first asks for confirmation, naming the target's nickname. Only a yes
			// sends the request, which is followed by the same re-fetch and redraw as a friend
			// request.
			ModalDialog.ShowYesNo("確認", _targetUserNickname + "さんのフレンドを解除しますか？", agree =>
			{
				if (agree)
				{
					var request = new BreakOffRequest(_targetUserId);
					CommunicateServer<BreakOffResponse>(request, response =>
					{
						var usersShowRequest = new ShowRequest(_targetUserId);
						CommunicateServer<ShowResponse>(usersShowRequest, indexResponse =>
						{
							Show(indexResponse);
						});
					});
				}
			}, ModalDialog.SizeType.S);
		}

		public void OnCanceledController()
		{
			AppApplication.RemoveController(this);
		}
	}
}
