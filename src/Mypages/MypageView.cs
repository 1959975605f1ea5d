/*
 * Drives the main page screen. Initialize fills it from an index response. Update refreshes the St
 * and Bp windows, the greet icon and the credit every frame, and the click handlers switch to or
 * add other controllers. Initialize stores the character, messages and next greetable time that
 * Update, SpeakMessage and OnClickedBalloonButton later read, so it must run first. EnterAnimation
 * and ExitAnimation slide the left and right UI roots between their out and in markers through one
 * shared coroutine, and the exit also deactivates the object when done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameKit;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API;
using Lorderix.API.CharacterRooms;
using Lorderix.API.MyPages;
using IndexResponse = Lorderix.API.MyPages.IndexResponse;
using Lorderix.CharacterRooms;
using Lorderix.SpriteStudio;
using Lorderix.CommonHeaders;

namespace Lorderix.Mypages
{
	public class MypageView : MonoBehaviour
	{
		[SerializeField]
		private CameraCanvasLayer _frontendLayer;

		[SerializeField]
		private SpriteStudioLayer _spriteStudioLayer;

		[SerializeField]
		private Text _lv;

		[SerializeField]
		private StWindow _stWindow;

		[SerializeField]
		private BpWindow _bpWindow;

		[SerializeField]
		private Text _credit;

		[SerializeField]
		private GameObject _infoCountFrame;

		[SerializeField]
		private Text _infoCount;

		[SerializeField]
		private GameObject _presentCountFrame;

		[SerializeField]
		private Text _presentCount;

		[SerializeField]
		private GameObject _achievementCountFrame;

		[SerializeField]
		private Text _achievementCount;

		[SerializeField]
		private GameObject _balloon;

		[SerializeField]
		private HyphenationJpn _balloonText;

		[SerializeField]
		private Button _showRaidMissionsButton;

		[SerializeField]
		private BannerList _bannerList;

		[SerializeField]
		private AsyncTextureLoader _background;

		[SerializeField]
		private Lorderix.CharacterRooms.CharacterController _characterController;

		[SerializeField]
		GameObject _healPopup;

		[SerializeField]
		private RectTransform _leftUiOut;

		[SerializeField]
		private RectTransform _leftUiIn;

		[SerializeField]
		private RectTransform _rightUiOut;

		[SerializeField]
		private RectTransform _rightUiIn;

		[SerializeField]
		private RectTransform _leftUiRoot;

		[SerializeField]
		private RectTransform _rightUiRoot;

		[SerializeField]
		GameObject _canGreetIcon;

		[SerializeField]
		GameObject _gachaButton;

		[SerializeField]
		GameObject _questButton;

		[SerializeField]
		BackgroundLayer _backgroundLayer;
		public GameObject GachaButton { get { return _gachaButton; } }
		public GameObject QuestButton { get { return _questButton; } }

		private SpriteStudio.Controller _greetingAnimation;
		/// <summary>
		/// Compared with local DateTime.Now each frame; the greet icon shows once that time is
		/// reached.
		/// </summary>
		DateTime _nextGreetableTime;
		/// <summary>
		/// Null until the first UpdateCredit, which forces the first write of the credit text.
		/// </summary>
		int? _lastCredit;
		Character _character;
		CharacterRoomMessage _message;
		/// <summary>
		/// When not null, its first entry is shown in the balloon and spoken instead of _message.
		/// </summary>
		List<CharacterRoomMessage> _beforeMessages;
		public List<CharacterRoomMessage> BeforeMessages { get { return _beforeMessages; } }

		List<CharacterRoomMessage> _afterMessages;
		public List<CharacterRoomMessage> AfterMessages { get { return _afterMessages; } }
		bool _eventJoinable = true;

		// 動的な更新を行う
		public void Update()
		{
			var user = UserService.SharedInstance.User;

			_stWindow.Set(user);
			_bpWindow.Set(user);
			// Running every frame lets these widgets follow user state changed elsewhere without
			// calling Initialize again.
			_canGreetIcon.SetActive(DateTime.Now >= _nextGreetableTime);

			// ただのクレジット表記
			UpdateCredit();
		}

		public void Initialize(IndexResponse response, int prevCharacterId)
		{
			_character = response.Character;
			_nextGreetableTime = response.NextGreetableTime;
			_eventJoinable = response.EventJoinable;

			// The character is rebuilt only when it is hidden or differs from prevCharacterId.
			// Returning with the same visible character keeps it as it is.
			if (!_characterController.IsVisible() || _character.Id != prevCharacterId)
			{
				_characterController.Set(response.Character, response.Dress, 0.5f, response.Live2dPositionY);
			}

			_message = response.Message;
			_beforeMessages = response.BeforeMessages;
			_afterMessages = response.AfterMessages;

			var user = UserService.SharedInstance.User;

			_lv.text = user.Level.ToString();
			_stWindow.Set(user);
			_bpWindow.Set(user);
			UpdateCredit();

			// お知らせ
			_infoCountFrame.SetActive(response.UnreadInfoCount > 0);
			if (response.UnreadInfoCount > 0)
			{
				_infoCount.text = response.UnreadInfoCount.ToString();
			}

			// プレゼント
			_presentCountFrame.SetActive(response.PresentCount > 0);
			if (response.PresentCount > 0)
			{
				// The present count text is capped: 150 shows 99+, while 42 shows 42.
				_presentCount.text = response.PresentCount > 99 ? "99+" : response.PresentCount.ToString();
			}

			// 達成ミッション
			_achievementCountFrame.SetActive(response.UnlockableAchievementCount > 0);
			if (response.UnlockableAchievementCount > 0)
			{
				_achievementCount.text = response.UnlockableAchievementCount.ToString();
			}

			// 最初のセリフ
			if (response.BeforeMessages != null)
			{
				// Index 0 is read directly, so a non-null BeforeMessages must contain at least one
				// entry.
				_balloonText.Text = response.BeforeMessages[0].Text;
			}
			else
			{
				_balloonText.Text = response.Message.Text;
			}

			// イベント一覧
			_bannerList.Show(response.Banners, _eventJoinable);

			// レイドミッションボタン
			_showRaidMissionsButton.gameObject.SetActive(response.HasActiveRaidMission);

			// 背景画像
			_background.RequestedAsset = response.Background.Asset;

			// 挨拶ボタン
			if(_greetingAnimation == null)
			{
				GameKit.AsyncTaskRunner.RunMainThreadCoroutine(SpriteStudioUtil.WaitLoadingCoroutine(new List<GameKit.AsyncTask>(){
					SpriteStudioUtil.GetAssetBundlePrefabAsync("possible_greeting_animation", "scene", (prefab) =>
					{
						_greetingAnimation = _spriteStudioLayer.Create(prefab);
						_greetingAnimation.transform.SetParent(_canGreetIcon.transform, false);
						// Playback starts only while this view is active, since coroutines cannot
						// be started on an inactive object. The load may finish after the view has
						// been hidden.
						if (this.isActiveAndEnabled)
						{
							StartCoroutine(new SpriteStudio.AnimationPlayer().PlayCoroutine(_greetingAnimation, null));
						}
					})
				}), null);
			}
		}

		public void SpeakMessage()
		{
			if(_beforeMessages != null)
			{
				// Uses the same choice as the first balloon line in Initialize, so the spoken line
				// matches the one shown.
				_characterController.Play(_beforeMessages[0]);
				return;
			}

			_characterController.Play(_message);
		}

		public void EnterAnimation(Action completion)
		{
			gameObject.SetActive(true);
			// The character and background move over 0.4 seconds, while the UI roots ease over
			// 0.8.
			_characterController.MoveCharacter(0.5f, 0.4f);
			_backgroundLayer.MoveCharacter(1.0f, 0.5f, 0.4f);

			var leftEase = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
			var rightEase = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
			leftEase.EasingFunction = EasingUtil.easeInOutBack;
			rightEase.EasingFunction = EasingUtil.easeInOutBack;
			// Each side eases the root x from its out marker to its in marker. ExitAnimation runs
			// the same path in reverse.
			leftEase.Ease(_leftUiOut.position.x, _leftUiIn.position.x, 0.8f);
			rightEase.Ease(_rightUiOut.position.x, _rightUiIn.position.x, 0.8f);

			StartCoroutine(UiSwitchAnimation(leftEase, rightEase, completion));
		}

		public void ExitAnimation(Action complete)
		{
			var leftEase = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
			var rightEase = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
			leftEase.EasingFunction = EasingUtil.easeOutQuint;
			rightEase.EasingFunction = EasingUtil.easeOutQuint;
			leftEase.Ease(_leftUiIn.position.x, _leftUiOut.position.x, 0.8f);
			rightEase.Ease(_rightUiIn.position.x, _rightUiOut.position.x, 0.8f);

			// The caller's completion runs before the object is deactivated, so it still sees this
			// view active.
			StartCoroutine(UiSwitchAnimation(leftEase, rightEase, () =>
			{
				if (complete != null)
				{
					complete();
				}
				gameObject.SetActive(false);
			}));
		}

		// UI入れ替えアニメ
		IEnumerator UiSwitchAnimation(TimeEasingValue left, TimeEasingValue right, Action complete)
		{
			while (true)
			{
				// Positions are written before the completion check, so the last frame still
				// places both roots at their final eased values.
				var lpos = _leftUiRoot.position;
				lpos.x = left.Value;
				_leftUiRoot.position = lpos;

				var rpos = _rightUiRoot.position;
				rpos.x = right.Value;
				_rightUiRoot.position = rpos;

				// The loop waits for both easings, so the callback fires only after the slower
				// side finishes.
				if (left.Completed && right.Completed)
				{
					break;
				}

				yield return null;
			}

			if (complete != null) complete();
		}

		public void OnClickedBalloonButton()
		{
			// An inactive view sends no request. The reply plays on the character controller
			// whenever it arrives.
			if (isActiveAndEnabled)
			{
				var req = new GetConversationMessageRequest(_character.Id);
				AppSceneController.CommunicateServer<GetConversationMessageResponse>(req, (response) =>
				{
					_characterController.Play(response.Message);
				});
			}
		}

		public void OnClickedCardButton()
		{
			AppApplication.SwitchController<CardMenuController>(null);
		}

		public void OnClickedQuestButton()
		{
			AppApplication.SwitchController<QuestIndexController>(null);
		}

		public void OnClickedGachaButton()
		{
			AppApplication.SwitchController<GachaController>(null);
		}

		public void OnClickedInformationButton()
		{
			AppApplication.AddSubController<InfosController>(null, null);
		}

		public void OnClickedPresentButton()
		{
			AppApplication.SwitchController<PresentController>(null);
		}

		public void OnClickedAchievementButton()
		{
			AppApplication.SwitchController<AchievementController>(null);
		}

		public void OnClickedShowRaidMissionsButton()
		{
			// Passes MypageController's type into the raid mission controller's parameter before
			// switching to it.
			GameKit.ControllerParameter param = RaidMissionIndexController.GenerateParameter(typeof(MypageController));
			AppApplication.SwitchController<RaidMissionIndexController>(param);
		}

		/// <summary>ショップを表示する. 旧称：購入を表示する</summary>
		public void OnClickedShopButton()
		{
			AppApplication.SwitchController<PurchaseController>(null);
		}

		public void OnClickedHealButton()
		{
			_healPopup.SetActive(true);
		}

		public void OnClickedHealStButton()
		{
			// When the value is already at maximum, a confirmation dialog replaces the item use
			// screen. The Bp handler below does the same.
			if (UserService.SharedInstance.User.StIsMax)
			{
				ModalDialog.ShowOK("確認", "APはMAXです", null, ModalDialog.SizeType.S);
				return;
			}

			var param = ItemUseController.GenerateParameter(ItemUseType.HealSt, null, null);
			AppApplication.AddSubController<ItemUseController>(param, null);
		}

		public void OnClickedHealBpButton()
		{
			if (UserService.SharedInstance.User.BpIsMax)
			{
				ModalDialog.ShowOK("確認", "BPはMAXです", null, ModalDialog.SizeType.S);
				return;
			}
			var param = ItemUseController.GenerateParameter(ItemUseType.HealBp, null, null);
			AppApplication.AddSubController<ItemUseController>(param, null);
		}

		private void UpdateCredit()
		{
			var credit = UserService.SharedInstance.Credit;
			// The text is rewritten only when the credit changes. For example, a credit that stays
			// at 120 across frames is written once.
			if (!_lastCredit.HasValue || _lastCredit != credit)
			{
				_lastCredit = credit;
				_credit.text = _lastCredit.ToString();
			}
		}
	}
}
