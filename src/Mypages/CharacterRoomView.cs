/*
 * Runs the character room screen. Initialize copies state from the index response, and every
 * handler relies on it, since they all read _character. The button handlers send a server request
 * and, in the response callback, open a sub-view or switch to another controller. Love points,
 * greetings and gifts share one pattern: the first character diff is compared against its previous
 * love level; if the level rose, a reward view is shown first and the follow-up effect runs in its
 * close callback. Enter and exit animations slide the left and right UI roots between their in and
 * out anchors. Update shows the greet button once the next greetable time has passed.
 */
using Lorderix.API.CharacterRooms;
using Lorderix.CharacterRooms;
using Lorderix.Tutorials;
using ProfileView = Lorderix.CharacterRooms.ProfileView;
using Lorderix.UserModifications;
using UnityEngine;
using UnityEngine.UI;
using GameKit;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lorderix.Mypages
{
	public class CharacterRoomView : MonoBehaviour
	{
		[SerializeField]
		private TutorialRoot _tutorialRoot;
		[SerializeField]
		private CameraCanvasLayer _frontendLayer;
		[SerializeField]
		private SpriteStudioLayer _spriteStudioLayer;
		[SerializeField]
		private AsyncTextureLoader _background;
		[SerializeField]
		private CharacterRoomMenuView _characterRoomMenuView;
		[SerializeField]
		private ProfileView _profileView;
		[SerializeField]
		private LovePointUpView _lovePointUpView;
		[SerializeField]
		private UseItemsView _useItemsView;
		[SerializeField]
		private VoiceListView _voiceListView;
		[SerializeField]
		private DressListView _dressListView;
		[SerializeField]
		private TalkView _talkView;
		[SerializeField]
		private Lorderix.CharacterRooms.CharacterController _characterController;
		[SerializeField]
		private GameObject _loveLevelRewardViewPrefab;
		[SerializeField]
		private GameObject _greetButton;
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
		private Button _lovePointUpViewOpenButton;
		[SerializeField]
		private BackgroundLayer _backgroundLayer;

		public Button LovePointUpViewOpenButton { get { return _lovePointUpViewOpenButton; } }

		private Character _character;
		private CharacterRoomBackground _currentBackground;
		/// <summary>
		/// Impression point balance passed to the love point view. It is replaced with the new
		/// amount after points are spent.
		/// </summary>
		private int _impressionPt;
		/// <summary>
		/// The greet button stays hidden until the local clock passes this time.
		/// </summary>
		private DateTime _nextGreetableTime;
		/// <summary>
		/// Lets other code hide the greet button whatever the time is.
		/// </summary>
		private bool _greetButtonVisible = true;

		public bool GreetButtonVisible
		{
			get { return _greetButtonVisible; }
			set { _greetButtonVisible = value; }
		}

		public void Initialize(IndexResponse response, int prevCharacterId)
		{
			_character = response.Character;
			_impressionPt = response.ImpressionPt.Amount;

			// The character model is reset only when it is not visible or the character changed,
			// so returning to the same character keeps the current model and dress.
			if (!_characterController.IsVisible() || _character.Id != prevCharacterId)
			{
				_characterController.Set(response.Character, response.Dress, 1f, response.Live2dPositionY);
			}

			_maxLoveLevel = response.MaxLoveLevel;
			_currentLoveLevel = response.UserCharacter.LoveLevel;

			_characterRoomMenuView.Show(response);

			_currentBackground = response.Background;

			_nextGreetableTime = response.NextGreetableTime;

			// The background is requested only when nothing is loaded yet or the asset code
			// differs, which avoids reloading the same image.
			if (_background.ImageAsset == null || _background.ImageAsset.AssetCode != response.Background.Asset.AssetCode)
			{
				_background.RequestedAsset = response.Background.Asset;
			}
			LoadPossibleGreetingAnimation();

			// The opening message is not played while the user is in the tutorial.
			if (!GameStatusExtentions.IsTutorial(UserService.SharedInstance.User.GameStatus))
			{
				_characterController.Play(response.Message);
			}
		}

		/// <summary>
		/// Created once and parented under the greet button, so Update can hide and show it
		/// together with the button.
		/// </summary>
		private SpriteStudio.Controller _possibleGreetingAnimation;

		private void LoadPossibleGreetingAnimation()
		{
			if (_possibleGreetingAnimation == null)
			{
				// 挨拶可能アニメーション
				var tasks = new List<AsyncTask>()
					{
						SpriteStudioUtil.GetAssetBundlePrefabAsync("possible_greeting_animation", "scene", (prefab) =>
							{
								_possibleGreetingAnimation = _spriteStudioLayer.Create(prefab);
								_possibleGreetingAnimation.transform.SetParent(_greetButton.transform, false);
								StartCoroutine(new SpriteStudio.AnimationPlayer().PlayCoroutine(_possibleGreetingAnimation));
							})
					};

				AsyncTaskRunner.RunMainThreadCoroutine(SpriteStudioUtil.WaitLoadingCoroutine(tasks));
			}
		}

		/// <summary>
		/// Activates the view, moves the character and background layers, then eases both UI roots
		/// from their out x to their in x over 0.8 with a back easing. The completion runs after
		/// both sides finish.
		/// </summary>
		public void EnterAnimation(Action completion)
		{
			gameObject.SetActive(true);
			_characterController.MoveCharacter(1f, 0.4f);
			_backgroundLayer.MoveCharacter(0.5f, 1f, 0.4f);

			var left = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
			var right = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
			left.EasingFunction = EasingUtil.easeInOutBack;
			right.EasingFunction = EasingUtil.easeInOutBack;

			left.Ease(_leftUiOut.position.x, _leftUiIn.position.x, 0.8f);
			right.Ease(_rightUiOut.position.x, _rightUiIn.position.x, 0.8f);

			StartCoroutine(UiSwitchAnimation(left, right, completion));
		}

		/// <summary>
		/// Eases both roots from in to out. The caller's completion runs first, and then the view
		/// deactivates itself.
		/// </summary>
		public void ExitAnimation(Action complete)
		{
			var left = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
			var right = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
			left.EasingFunction = EasingUtil.easeOutQuint;
			right.EasingFunction = EasingUtil.easeOutQuint;

			left.Ease(_leftUiIn.position.x, _leftUiOut.position.x, 0.8f);
			right.Ease(_rightUiIn.position.x, _rightUiOut.position.x, 0.8f);

			StartCoroutine(UiSwitchAnimation(left, right, () => { if (complete != null) { complete(); } ; gameObject.SetActive(false); }));
		}

		/// <summary>
		/// Each frame writes the eased x into the roots and keeps their y and z. Completion is
		/// checked after the write, so the final x is applied before the loop breaks.
		/// </summary>
		private IEnumerator UiSwitchAnimation(TimeEasingValue left, TimeEasingValue right, Action complete)
		{
			while (true)
			{
				var leftPos = _leftUiRoot.position;
				leftPos.x = left.Value;
				_leftUiRoot.position = leftPos;
				var rightPos = _rightUiRoot.position;
				rightPos.x = right.Value;
				_rightUiRoot.position = rightPos;

				if (left.Completed && right.Completed)
				{
					break;
				}

				yield return null;
			}
			if (complete != null) { complete(); };
		}

		public void OnClickedProfileButton()
		{
			var request = new GetCharacterProfileRequest(_character.Id);
			AppSceneController.CommunicateServer<GetCharacterProfileResponse>(request, (response) =>
			{
				_talkView.Hide();
				_profileView.Show(_character,
					response.CharacterProfile,
					response.CharacterClassGroup,
					response.CharacterClubGroup,
					response.CharacterCommitteeGroup
				);
			});
		}

		public void OnClickedCardButton()
		{
            // The album gets this character and MypageController as the controller to return to.
            var parameter = AlbumController.GenerateParameter(_character.Id, _character.Name, typeof(MypageController));
			AppApplication.SwitchController<AlbumController>(parameter);
		}

		public void OnClickedStoryButton()
		{
			Lorderix.StoryIndices.ViewParameters viewParams = new Lorderix.StoryIndices.ViewParameters();
			viewParams.CharacterId = _character.Id;
			viewParams.CharacterName = _character.Name;
			var parameter = StoryIndexController.GenerateParameter(Lorderix.StoryIndices.ViewType.StoryTypeList, viewParams, typeof(MypageController));
			AppApplication.SwitchController<StoryIndexController>(parameter);
		}

		public void OnClickedShowLovePointUpButton()
		{
			var request = new GetLoveLevelRequiredPtMapRequest(_character.Id);
			AppSceneController.CommunicateServer<GetLoveLevelRequiredPtMapResponse>(request, (response) =>
			{
				_tutorialRoot.DestroyAll();
				_talkView.Hide();
				// The callback gives the updated user character, a message, the new impression
				// amount and the modification.
				_lovePointUpView.Show(response.UserCharacter, response.LoveLevelRequiredPtMap, _impressionPt, (userCharacter, message, newImpressionAmount, modification) =>
				{
					_currentLoveLevel = userCharacter.LoveLevel;

					// Only the first character diff is read, so the modification is expected to
					// hold at least one entry.
					var characterDiff = modification.CharacterDiffs[0];

					// On a level-up, the reward view comes first. Its close callback plays the
					// effect and then starts the tutorial messages. Without a level change, only
					// the effect plays.
					if (characterDiff.PreviousLoveLevel != characterDiff.UserCharacter.LoveLevel)
					{
						var loveLevelRewardView = Instantiate(_loveLevelRewardViewPrefab);
						loveLevelRewardView.GetComponent<LoveLevelRewardView>().Show(characterDiff.ViewContents, () =>
							{
								PlayAfterUseImpressionPointEffect(userCharacter, newImpressionAmount, message);
								TutorialLovePointUp();
							});
					}
					else
					{
						PlayAfterUseImpressionPointEffect(userCharacter, newImpressionAmount, message);
					}
				});
			});
		}

		/// <summary>
		/// ラブポイントあげるチュートリアル
		/// </summary>
		private void TutorialLovePointUp()
		{
			// The tutorial chain runs as first message, then second message, then love story. Each
			// step is passed as the close callback of the one before. The lambdas are declared in
			// reverse because each refers to the next.
			Action StartStory = () =>
			{
				var storyRequest = new Lorderix.API.Tutorials.GetLoveStoryRequest();
				AppSceneController.CommunicateServer<Lorderix.API.Tutorials.GetLoveStoryResponse>(storyRequest, (storyResponse) =>
				{
					var playParams = new GameKit.ControllerParameter();
					// The room is hidden before switching to the story controller, which returns
					// to MypageController.
					gameObject.SetActive(false);
					var parameter = StoryController.GenerateParameter(storyResponse.ScriptJson, typeof(MypageController), playParams, storyResponse.StoryTitle, storyResponse.StorySubTitle, storyResponse.WriterName);
					AppApplication.SwitchController<StoryController>(parameter);
				});
			};

			Action TutorialMessage2 = () =>
			{
				var message2 = new System.Text.StringBuilder();
				message2.Append("それじゃあ、早速解放された");
				message2.AppendLine();
				message2.Append("<color=#fe4e46>親愛ストーリー</color>を読んでみよう！");
				_tutorialRoot.DisplayTutorialMessage(this.gameObject, message2.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.DEFAULT, StartStory, false);
			};

			var message = new System.Text.StringBuilder();
			message.Append("<color=#fe4e46>好感度</color>のレベルが上がったね♪");
			message.AppendLine();
			message.Append("他にも<color=#fe4e46>おしゃべり</color>や<color=#fe4e46>ギフト</color>、<color=#fe4e46>あいさつ</color>でも");
			message.AppendLine();
			message.Append("上げることができるから、後で試してみて☆");
			_tutorialRoot.DisplayTutorialMessage(this.gameObject, message.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.DEFAULT, TutorialMessage2, false);
		}

		private void PlayAfterUseImpressionPointEffect(UserCharacter userCharacter, int newImpressionAmount, CharacterRoomMessage message)
		{
			_characterRoomMenuView.IncreaseLovePt(userCharacter);
			// Stores the new balance so that the next love point view opens with it.
			_impressionPt = newImpressionAmount;
			_characterController.Play(message);
		}

		private void PlayAfterGreetEffect(UserCharacter userCharacter, CharacterRoomMessage message)
		{
			_characterRoomMenuView.IncreaseLovePt(userCharacter);
			_characterController.Play(message);
		}

		/// <summary>
		/// あいさつする
		/// </summary>
		public void OnClickedGreetButton()
		{
			var request = new GreetRequest(_character.Id);
			AppSceneController.CommunicateServer<GreetResponse>(request, (response) =>
			{
				// When greeting is not possible, only a dialog is shown with the server's next
				// greetable time.
				if (response.Greetable)
				{
					// エフェクトの読み込み
					var tasks = new List<AsyncTask>();
					// レベルアップ演出・アニメーション
					GameObject prefab = null;
					// The animation prefab and both sounds are all awaited before the effect runs.
					// prefab stays null if the load delivered nothing, which is why it is checked
					// below.
					tasks.Add(LorderixAnimationUtil.LoadAsync("characterroomgreet", x => prefab = x));
					// サウンド
					Asset sound1 = AssetDictionary.GetSoundEffect("event_mini_gene");
					Asset sound2 = AssetDictionary.GetSoundEffect("level_up_love");

					tasks.Add(sound1.GetMainAssetAsync<AudioClip>());
					tasks.Add(sound2.GetMainAssetAsync<AudioClip>());

					// The level is updated right away, before the effect loads, so a following
					// use-items request sees the new level.
					_currentLoveLevel = response.UserModification.CharacterDiffs[0].UserCharacter.LoveLevel;
					AsyncTaskRunner.RunMainThreadCoroutine(LorderixAnimationUtil.WaitLoadingCoroutine(tasks), () =>
					{
						if (prefab)
						{
							var greetView = Instantiate(prefab);
							greetView.GetComponent<Lorderix.Animation.AnimationStarter>().Play();
							// The effect object is destroyed after 5 seconds whatever its
							// animation length.
							Destroy(greetView, 5f);
						}
						var characterDiff = response.UserModification.CharacterDiffs[0];
						if (characterDiff.PreviousLoveLevel != characterDiff.UserCharacter.LoveLevel)
						{
							var loveLevelRewardView = Instantiate(_loveLevelRewardViewPrefab);
							loveLevelRewardView.GetComponent<LoveLevelRewardView>().Show(characterDiff.ViewContents, () =>
							{
								PlayAfterGreetEffect(characterDiff.UserCharacter, response.Message);
							});
						}
						else
						{
							PlayAfterGreetEffect(characterDiff.UserCharacter, response.Message);
						}
						// The first sound plays 0.05 s after loading and the level sound plays 0.5
						// s after loading. These two timings are independent of the reward view.
						ActionChainManager.Create().Wait(0.05f).Add(() => { CommonAudioPlayer.PlaySEAsync(sound1, 1.0f); }).Execute();
						ActionChainManager.Create().Wait(0.5f).Add(() => { CommonAudioPlayer.PlaySEAsync(sound2, 1.0f); }).Execute();
					});
				}
				else
				{
					ModalDialog.ShowOK("今はあいさつできません", "次は" + response.NextGreetableTime.ToShortTimeString() + "からあいさつできるよ", null, ModalDialog.SizeType.S);
				}
			});
		}

		/// <summary>
		/// When these two are equal, the use-items view is told the character is already at max
		/// love level.
		/// </summary>
		private int _maxLoveLevel;
		private int _currentLoveLevel;


		public void OnClickedShowUseItemsButton()
		{
			var request = new GetUsableItemsRequest();
			AppSceneController.CommunicateServer<GetUsableItemsResponse>(request, (response) =>
			{
				_talkView.Hide();
				_useItemsView.Show(response.ItemMap, _maxLoveLevel == _currentLoveLevel, _character.Id, (userCharacter, message, userModification) =>
				{
					// Keeps the level current for the next max-level check.
					_currentLoveLevel = userCharacter.LoveLevel;

					var characterDiff = userModification.CharacterDiffs[0];

					if (characterDiff.PreviousLoveLevel != characterDiff.UserCharacter.LoveLevel)
					{
						var loveLevelRewardView = Instantiate(_loveLevelRewardViewPrefab);
						loveLevelRewardView.GetComponent<LoveLevelRewardView>().Show(characterDiff.ViewContents, () =>
								{
									PlayAfterGiftEffect(message, userCharacter);
								});
					}
					else
					{
						PlayAfterGiftEffect(message, userCharacter);
					}
				});
			});
		}

		/// <summary>
		/// Follows the same loading pattern as the greeting, with a gift animation and different
		/// sounds. The message and love point increase are applied once loading ends, and the level
		/// sound is delayed to 1.45 s.
		/// </summary>
		private void PlayAfterGiftEffect(CharacterRoomMessage message, UserCharacter userCharacter)
		{
			// エフェクトの読み込み
			var tasks = new List<AsyncTask>();
			// レベルアップ演出アニメーション
			GameObject prefab = null;
			tasks.Add(LorderixAnimationUtil.LoadAsync("characterroomgift", x => prefab = x));
			// サウンド
			Asset sound1 = AssetDictionary.GetSoundEffect("card_grow_up");
			Asset sound2 = AssetDictionary.GetSoundEffect("level_up_love");

			tasks.Add(sound1.GetMainAssetAsync<AudioClip>());
			tasks.Add(sound2.GetMainAssetAsync<AudioClip>());

			AsyncTaskRunner.RunMainThreadCoroutine(LorderixAnimationUtil.WaitLoadingCoroutine(tasks), () =>
			{
				if (prefab)
				{
					var giftView = Instantiate(prefab);
					giftView.GetComponent<Lorderix.Animation.AnimationStarter>().Play();
					Destroy(giftView, 5f);
				}
				_characterController.Play(message);
				_characterRoomMenuView.IncreaseLovePt(userCharacter);

				ActionChainManager.Create().Wait(0.05f).Add(() => { CommonAudioPlayer.PlaySEAsync(sound1, 1.0f); }).Execute();
				ActionChainManager.Create().Wait(1.45f).Add(() => { CommonAudioPlayer.PlaySEAsync(sound2, 1.0f); }).Execute();
			});
		}

		public void OnClickedVoiceButton()
		{
			var request = new GetPlayableVoicesRequest(_character.Id);
			AppSceneController.CommunicateServer<GetPlayableVoicesResponse>(request, (response) =>
			{
				_talkView.Hide();
				// Both side UI roots are hidden while the voice list is open and restored in its
				// close callback.
				_leftUiRoot.gameObject.SetActive(false);
				_rightUiRoot.gameObject.SetActive(false);
				_voiceListView.Show(response.PlayableVoiceStatuses, _character.Id, () =>
				{
					_leftUiRoot.gameObject.SetActive(true);
					_rightUiRoot.gameObject.SetActive(true);
				});
			});
		}

		public void OnClickedDressButton()
		{
			var request = new GetDressesRequest(_character.Id);
			AppSceneController.CommunicateServer<GetDressesResponse>(request, (response) =>
			{
				_talkView.Hide();
				_leftUiRoot.gameObject.SetActive(false);
				_rightUiRoot.gameObject.SetActive(false);
				// SetBackground is passed so that a background picked in the dress view updates
				// _currentBackground. The next time the dress view opens, it starts from that
				// choice.
				_dressListView.Show(_characterController, _currentBackground, _character, response.UserCharacter, response.DressUnlockedMap, response.BackgroundUnlockedMap, response.MiniMotionNames, SetBackground, () =>
				{
					_leftUiRoot.gameObject.SetActive(true);
					_rightUiRoot.gameObject.SetActive(true);
				});
			});
		}

		private void SetBackground(CharacterRoomBackground background)
		{
			_currentBackground = background;
			_background.RequestedAsset = background.Asset;
		}

		public void OnClickedTalkView()
		{
			var request = new GetConversationMessageRequest(_character.Id);
			AppSceneController.CommunicateServer<GetConversationMessageResponse>(request, (response) =>
			{
				_characterController.Play(response.Message);
			});
		}

		public void OnClickedCharacterRoomIndexButton()
		{
			// The index screen is given parameters to come back to this character's room.
			var playParams = MypageController.GenerateParameter(MypageController.ViewType.CharacterRoom, _character.Id);
			var parameter = CharacterRoomIndexController.GenerateParameter(typeof(MypageController), playParams);
			AppApplication.SwitchController<CharacterRoomIndexController>(parameter);
		}

		private void Update()
		{
			// This is checked every frame, so the button appears once the time passes without a
			// new request. The animation follows the same visibility.
			var visible = GreetButtonVisible && DateTime.Now > _nextGreetableTime;
			_greetButton.SetActive(visible);
			if (_possibleGreetingAnimation != null)
			{
				_possibleGreetingAnimation.gameObject.SetActive(visible);
			}
		}

		public void SetTalkViewVisible(bool visible)
		{
			_talkView.SetVisible(visible);
		}

    }
}
