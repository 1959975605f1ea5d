/*
 * Runs the quest's location-choice step and the message shown after a location is chosen. TryShow
 * sends a BeforeSelectLocation structure to a setup that fills the location buttons, shows
 * portraits of the characters mapped to the highlighted location, slides the window in and plays
 * this turn's tutorial script. It sends an AfterSelectLocation structure to a step that sets the
 * background and waits for a tap before calling Callback. _currentLocationIndex is written by
 * SelectLocation and read by the submit listener, Start and the tutorial. Encounter animations are
 * built asynchronously in Start and may arrive after Show, so Start replays the current location's
 * animations once they exist.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API;
using Lorderix.API.Quests;
using Lorderix.QuestAnimations;
using Lorderix.Structures.Quests;
using static Lorderix.Scripts.Commands.Talk;
using Lorderix.Tutorials;

namespace Lorderix.Quests
{
	public class SelectLocationView : QuestEventView
	{
		[SerializeField]
		private SpriteStudioLayer _spriteStudioLayer;
		[SerializeField]
		private QuestController _questController;
		[SerializeField]
		private AsyncImageLoader _currentLocationImage;
		[SerializeField]
		private TalkWindow _talkWindow;
		[SerializeField]
		private QuestController _controller;
		[SerializeField]
		private SelectLocationViews.LocationButton[] _locationButtons;
		[SerializeField]
		private Button _submitButton;
		[SerializeField]
		private AsyncTextureLoader[] _characterImages;

		/// <summary>
		/// One SpriteStudio controller per character image slot, built in Start. It stays null
		/// until the prefab has loaded, and EncounterAnimation checks for that.
		/// </summary>
		private SpriteStudio.Controller[] _animations;

		[SerializeField]
		private GameObject _locationWindowRoot;
		[SerializeField]
		private CanvasGroup _locationCanvasGroup;

		/// <summary>
		/// Character id to the location id that character is at, copied from BeforeSelectLocation.
		/// It is null until the first Show, which Start's load callback checks before replaying
		/// animations.
		/// </summary>
		private Dictionary<int,int> _characterLoacationMap;
		/// <summary>
		/// Character id to score, read only by EncounterAnimation. A character missing from the map
		/// counts as score 0, which hides its animation.
		/// </summary>
		private Dictionary<int,int> _characterScoreMap;
		/// <summary>
		/// Location ids in the same order as the enabled _locationButtons, so one index selects
		/// both a button and an id.
		/// </summary>
		private List<int> _locationIds;
		private int _currentLocationIndex;

		[SerializeField]
		private Header _header;
		[SerializeField]
		private GameObject _tensionWindow;
		[SerializeField]
		private GameObject _gutsWindow;
		[SerializeField]
		private TutorialRoot _tutorialRoot;

		private Button _button;
		/// <summary>
		/// The Button on this view's own GameObject, fetched once and cached. Its listeners close
		/// the talk window or finish the after-selection step.
		/// </summary>
		private Button Button
		{
			get { return _button ?? (_button = GetComponent<Button>()); }
		}

		/// <summary>
		/// Loads the encounter prefab and makes one controller per character image slot. Each
		/// controller is parented to its slot without keeping world position and raised 180 units
		/// inside it, so it shows and hides with the portrait.
		/// </summary>
		private void Start()
		{
			AsyncTaskRunner.RunMainThreadCoroutine(SpriteStudioUtil.WaitLoadingCoroutine(new List<AsyncTask> {
				SpriteStudioUtil.GetAssetBundlePrefabAsync("encounter_rate_animation", "encountBase", (prefab) => {
					this._animations = new SpriteStudio.Controller[this._characterImages.Length];
					for (var i = 0; i < this._characterImages.Length; i++) {
						this._animations[i] = this._spriteStudioLayer.Create(prefab);
						this._animations[i].transform.SetParent(this._characterImages[i].transform, false);
						this._animations[i].transform.localPosition = new Vector3(0f, 180f, 0f);
						// If Show already ran, SelectLocation called EncounterAnimation while
						// _animations was still null, and nothing played. This block repeats
						// SelectLocation's slot rule for slot i now that slot i has a controller.
						if (this._characterLoacationMap != null) {
							var characterIds = this._characterLoacationMap.Where(a => a.Value == this._locationIds[this._currentLocationIndex]).Select(a => a.Key);
							var characters = characterIds.Select(a => SingletonInstance<EntityCache>.SharedInstance.Get<Character>(a)).ToList();
							// Same layout rule as SelectLocation. A lone character goes only in
							// slot 1; otherwise character n goes in slot n.
							if (characters.Count == 1) {
								if (i == 1) {
									var characterId = characters[0].Id;
									this.EncounterAnimation(i, characterId);
								}
							} else {
								if (i < characters.Count) {
									var characterId = characters[i].Id;
									this.EncounterAnimation(i, characterId);
								}
							}
						}
					}
				})
			}), null);
		}

		/// <summary>
		/// Returns true after showing either structure type. For any other structure it returns
		/// false and leaves the view untouched.
		/// </summary>
		protected override bool TryShow(UserQuestSession session, Structure structure)
		{
			{
				var casted = structure as BeforeSelectLocation;
				if (casted != null) {
					this.Show(session, casted);
					return true;
				}
			}
			{
				var casted = structure as AfterSelectLocation;
				if (casted != null) {
					this.Show(session, casted);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Resets the window to full opacity, since FadeOutAnimation leaves the canvas group at
		/// alpha 0 after a submit.
		/// </summary>
		private void Show(UserQuestSession session, BeforeSelectLocation structure)
		{
			gameObject.SetActive(true);
			this._locationCanvasGroup.alpha = 1f;
			// Both Show overloads add listeners to this button, so old ones are cleared first.
			// Otherwise a previous turn's handlers would also run on the next tap.
			this.Button.onClick.RemoveAllListeners();
			this._characterScoreMap = structure.CharacterScoreMap;
			this._characterLoacationMap = structure.CharacterLocationMap;
			this._locationIds = structure.LocationIds;
			// All buttons are hidden, then only the first LocationIds.Count are enabled. There
			// must be no more location ids than buttons.
			foreach (var i in this._locationButtons) {
				i.gameObject.SetActive(false);
			}
			for (var i = 0; i < structure.LocationIds.Count; i++) {
				this._locationButtons[i].gameObject.SetActive(true);
				var locationModel = SingletonInstance<EntityCache>.SharedInstance.Get<QuestLocation>(structure.LocationIds[i]);
				// Copies i so each lambda captures its own index. With three locations, the
				// buttons call OnClickedItem with 0, 1 and 2.
				var index = i;
				this._locationButtons[i].Set(locationModel, () => this.OnClickedItem(index));
			}
			// Preselects the session's current location. This loads its portraits, location image
			// and button highlight before the player taps anything.
			this.SelectLocation(structure.LocationIds.IndexOf(session.CurrentLocationId));
			this._submitButton.gameObject.SetActive(true);
			this._submitButton.onClick.RemoveAllListeners();
			// The listener reads _currentLocationIndex at click time, so it submits the location
			// selected last, not the one preselected here.
			this._submitButton.onClick.AddListener(() => {
				var selectedLocationModel = SingletonInstance<EntityCache>.SharedInstance.Get<QuestLocation>(structure.LocationIds[_currentLocationIndex]);
				OnClickedSubmitButton(selectedLocationModel);
			});

			// With no message the talk window is hidden. With a message, any tap on the view hides
			// it.
			if (string.IsNullOrEmpty(structure.Message)) {
				this._talkWindow.gameObject.SetActive(false);
			} else {
				this._talkWindow.Set(null, structure.Message, BalloonType.Default, SlideAnimationType.None, null);
				this.Button.onClick.AddListener(() => {
					this._talkWindow.gameObject.SetActive(false);
				});
			}

			this._header.ShowForSelectLocation();
			// The slide-in coroutine and the tutorial script start in the same frame.
			StartCoroutine(this.SlideInAnimation());
			this.ShowTutorialMessage();
		}

		/// <summary>
		/// With no message, it hides the talk window, shows the full header and calls
		/// Callback(null) through a zero-length ActionChainManager wait. With a message, it shows
		/// the talk window and waits for a tap on the view.
		/// </summary>
		private void Show(UserQuestSession session, AfterSelectLocation structure)
		{
			this._controller.SetBackground(structure.Location);
			gameObject.SetActive(true);

			if (string.IsNullOrEmpty(structure.Message)) {
				ActionChainManager.Create()
					.Wait(0f)
					.Add(() => {
						this._talkWindow.gameObject.SetActive(false);
						this._header.ShowAll();
						this.Callback(null);
					})
					.Execute();
				return;
			}
			this._talkWindow.gameObject.SetActive(true);
			this._talkWindow.Set(null, structure.Message, BalloonType.Default, SlideAnimationType.None, null);
			// The listener removes itself and all others before calling Callback, so repeated taps
			// call it only once.
			this.Button.onClick.AddListener(() => {
				this.Button.onClick.RemoveAllListeners();
				this.Callback(null);
			});
		}

		/// <summary>
		/// Sends the chosen location id to the server. Only when the response arrives does it
		/// complete the quest animation scene, set the background and play slide-out then fade.
		/// Callback gets the response only after both animations finish.
		/// </summary>
		private void OnClickedSubmitButton(QuestLocation location)
		{
			var request = UpdateSessionRequest.CreateForSelectLocation(location.Id);
			AppSceneController.CommunicateServer<UpdateSessionResponse>(request, (response) => {
				QuestAnimations.Scene.Complete();

				this._questController.SetBackground(location);
				StartCoroutine(this.LocationSelectAnimations(() => {
					Callback(response);
				}));
			});
		}

		/// <summary>
		/// Refreshes the submit-button finger and plays the tap sound before switching the
		/// selection.
		/// </summary>
		private void OnClickedItem(int index)
		{
			this.ShowTutorialFinger();
			CommonAudioPlayer.PlaySEAsync(AssetDictionary.GetSoundEffect("quest_tap"));
			SelectLocation(index);
		}

		/// <summary>
		/// Collects every character whose mapped location equals the selected location id, in
		/// dictionary enumeration order, and fills the portrait slots. Example with three slots:
		/// one character fills only slot 1, two fill slots 0 and 1 and hide slot 2, and none hides
		/// all three. Characters beyond the slot count are not shown.
		/// </summary>
		private void SelectLocation(int index)
		{
			this._currentLocationIndex = index;
			var characterIds = this._characterLoacationMap.Where(a => a.Value == this._locationIds[this._currentLocationIndex]).Select(a => a.Key);
			var characters = characterIds.Select(a => SingletonInstance<EntityCache>.SharedInstance.Get<Character>(a)).ToList();
			if (characters.Count == 1) {
				for (var i = 0; i < this._characterImages.Length; i++) {
					if (i == 1) {
						var characterId = characters.First().Id;
						this._characterImages[i].gameObject.SetActive(true);
						this._characterImages[i].RequestedAsset = Controller.QuestStage.GetCharacterTalkImage(characterId);
						this.EncounterAnimation(i, characterId);
					} else {
						// Clears the slot's asset request as well as hiding it, so a hidden slot
						// keeps no request for a previous character.
						this._characterImages[i].RequestedAsset = null;
						this._characterImages[i].gameObject.SetActive(false);
					}
				}
			} else {
				for (var i = 0; i < this._characterImages.Length; i++) {
					if (i < characters.Count) {
						var characterId = characters[i].Id;
						this._characterImages[i].gameObject.SetActive(true);
						this._characterImages[i].RequestedAsset = Controller.QuestStage.GetCharacterTalkImage(characterId);
						this.EncounterAnimation(i, characterId);
					} else {
						this._characterImages[i].RequestedAsset = null;
						this._characterImages[i].gameObject.SetActive(false);
					}
				}
			}

			// Updates the large location image and highlights only the button at the selected
			// index.
			var locationId = this._locationIds[this._currentLocationIndex];
			var location = SingletonInstance<EntityCache>.SharedInstance.Get<QuestLocation>(locationId);
			this._currentLocationImage.RequestedAsset = location.Asset;

			for (var i = 0; i < this._locationButtons.Length; i++) {
				this._locationButtons[i].Selected(i == index);
			}
		}

		/// <summary>
		/// Picks an encounter animation for one slot from the character's score. It returns early
		/// if the controllers are not built yet or the slot has none. A score of 55 or less hides
		/// it, 56 to 70 plays animation 0, 71 to 85 plays 1, and 86 or more plays 3. For example, a
		/// score of 78 plays animation 1.
		/// </summary>
		private void EncounterAnimation(int index, int characterId)
		{
			if (_animations == null) {
				return;
			}
			if (index >= _animations.Length) {
				return;
			}
			var animation = this._animations[index];
			var score = 0;
			if (this._characterScoreMap.ContainsKey(characterId)) {
				score = this._characterScoreMap[characterId];
			}
			if (score <= 55) {
				animation.gameObject.SetActive(false);
				return;
			} else {
				animation.gameObject.SetActive(true);
			}
			int _eventType = -1;
			if (score <= 70) {
				_eventType = 0;
			} else if (score >= 71 && score <= 85) {
				_eventType = 1;
			} else if (score >= 86) {
				_eventType = 3;
			}
			// Returns if that animation index is already playing, so selecting the same location
			// again does not restart it.
			if (animation.Root.IndexAnimation == _eventType) {
				return;
			}
			var k = animation.Root;
			k.AnimationPlay(_eventType, -1, -1, 0f, global::Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		}

		#region Animation

		/// <summary>
		/// Eases the location window's y from -160 to 0 over 0.3 with easeInOutQuint. The Loading
		/// view, in its Invisible type, stays shown for the whole slide. The final line snaps the
		/// position to exactly zero, x and z included.
		/// </summary>
		private IEnumerator SlideInAnimation()
		{
			SingletonInstance<Loading>.SharedInstance.Show(Loading.LoadingViewType.Invisible);

			var easing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
			easing.EasingFunction = EasingUtil.easeInOutQuint;
			easing.Ease(-160f, 0f, 0.3f);
			while (!easing.Completed) {
				var pos = this._locationWindowRoot.transform.localPosition;
				pos.y = easing.Value;
				this._locationWindowRoot.transform.localPosition = pos;
				yield return null;
			}
			this._locationWindowRoot.transform.localPosition = Vector3.zero;
			SingletonInstance<Loading>.SharedInstance.Hide();
		}

		/// <summary>
		/// Yielding each nested IEnumerator makes Unity run it to the end first, so the fade starts
		/// only after the slide finishes. The loading view is hidden before complete is invoked.
		/// </summary>
		private IEnumerator LocationSelectAnimations(System.Action complete)
		{
			SingletonInstance<Loading>.SharedInstance.Show(Loading.LoadingViewType.Invisible);
			yield return this.SlideOutAnimation();
			yield return this.FadeOutAnimation();
			SingletonInstance<Loading>.SharedInstance.Hide();
			complete?.Invoke();
		}

		/// <summary>
		/// Mirror of SlideInAnimation, 0 to -160 over 0.3. The two-argument Vector3 sets z to 0 in
		/// the final snap.
		/// </summary>
		private IEnumerator SlideOutAnimation()
		{
			var easing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
			easing.EasingFunction = EasingUtil.easeInOutQuint;
			easing.Ease(0f, -160f, 0.3f);
			while (!easing.Completed) {
				var pos = this._locationWindowRoot.transform.localPosition;
				pos.y = easing.Value;
				this._locationWindowRoot.transform.localPosition = pos;
				yield return null;
			}
			this._locationWindowRoot.transform.localPosition = new Vector3(0, -160);
		}

		/// <summary>
		/// Fades the location window linearly from alpha 1 to 0 over 0.2. The background animation
		/// starts at the beginning of the fade, so they run together.
		/// </summary>
		private IEnumerator FadeOutAnimation()
		{
			var easing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
			easing.EasingFunction = EasingUtil.linear;
			easing.Ease(1f, 0f, 0.2f);
			this._questController.StartBackgroundAnimation();
			while (!easing.Completed) {
				this._locationCanvasGroup.alpha = easing.Value;
				yield return null;
			}
			this._locationCanvasGroup.alpha = 0;
		}

		#endregion

		#region Tutorial

		/// <summary>
		/// Clears every tutorial object, then points at the submit button and makes it tappable,
		/// except on turns 2 and 3. The clearing listener added here is removed with the others
		/// when the next BeforeSelectLocation Show clears the submit button.
		/// </summary>
		private void ShowTutorialFinger()
		{
			// ターン数が2か3のときは決定ボタンに指を出さない
			_tutorialRoot.DestroyAll();
			if ((this._questController.TurnCount == 2) || (this._questController.TurnCount == 3)) {
				return;
			}
			// チュートリアルの矢印を表示
			_tutorialRoot.DisplayTutorialFinger(_submitButton.gameObject, TutorialFingerType.DOWN, new Vector3(0, 50, 0));
			// タップ時にチュートリアルの矢印を消す
			_submitButton.onClick.AddListener(() => {
				_tutorialRoot.DestroyAll();
			});
			// チュートリアルボタンの表示
			_tutorialRoot.CreateTutorialButton(_submitButton, true);
		}

		//  チュートリアル開始
		private void ShowTutorialMessage()
		{
			// チュートリアル中以外は何も表示しない
			if (!GameKit.SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial()) {
				// Otherwise the script for the current turn is chosen by TurnCount. Turns 1 and 3
				// to 10 have a script; turn 2 and any other value show nothing.
				return;
			}
			// T10:教室へ案内する
			if (_questController.TurnCount == 10) {
				// なつみメッセージを表示
				this._tutorialRoot.DisplayTutorialMessage(gameObject, "やっほ、なつみだよ。改めてよろしくね♪", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, () => {
					// メッセージを表示
					var msg = new System.Text.StringBuilder();
					// One StringBuilder is captured by the nested callbacks and cleared before
					// each reuse. Each message opens only from the previous message's completion
					// callback, so they appear one after another.
					msg.Append("これから君咲学院のことを説明していくから");
					msg.AppendLine();
					msg.Append("よ～く覚えておいてね？");
					this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SERIOUS, () => {
						// メッセージを表示
						msg.Clear();
						msg.Append("まずは<color=#fe4e46>クエスト</color>について説明するね");
						msg.AppendLine();
						msg.Append("クエスト中は指定された場所を");
						msg.AppendLine();
						msg.Append("自由に移動できるんだ");
						this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.DEFAULT, () => {
							// The last step points at _locationButtons[1] by fixed index, so it
							// relies on the button order being the same in every tutorial turn.
							this._tutorialRoot.DisplayTutorialMessage(gameObject, "それじゃ、最初は<color=#fe4e46>教室</color>に行ってみようか", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, () => {
								// 教室のボタンに指を出す
								this._tutorialRoot.DisplayTutorialFinger(this._locationButtons[1].gameObject, TutorialFingerType.DOWN, new Vector3(0, 73f, 0));
								// タップしても反応するようにボタンをタップ可能にする
								this._tutorialRoot.CreateTutorialButton(this._locationButtons[1].GetComponent<Button>(), true);
							});
						});
					});
				});
			}
			// T9:ふれあいとテンションの説明
			else if (_questController.TurnCount == 9) {
				var msg = new System.Text.StringBuilder();
				msg.Append("あっ、<color=#fe4e46>ふれあい</color>に成功したみたいだね♪");
				// The tension arrow at the end of this callback appears together with the second
				// message.
				this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, () => {
					msg.Clear();
					msg.Append("成功すると<color=#fe4e46>テンション</color>が上がるんだ");
					msg.AppendLine();
					msg.Append("クエストクリア時の報酬が増えるから");
					msg.AppendLine();
					msg.Append("どんどん上げてね");
					this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.VERY_JOY, () => {
						msg.Clear();
						msg.Append("だけど、みんなが");
						msg.AppendLine();
						msg.Append("いつも同じ場所にいるとは限らないよ");
						msg.AppendLine();
						msg.Append("ためしに、もう一度<color=#fe4e46>教室</color>に行ってみようか");
						// Clears the tension arrow and other tutorial objects before the third
						// message.
						this._tutorialRoot.DestroyAll();
						this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SERIOUS, () => {
							// Ends on the submit-button finger rather than a location button,
							// keeping the current selection.
							this.ShowTutorialFinger();
						});
					});
					this._tutorialRoot.DisplayTutorialArrow(this._tensionWindow, TutorialArrowType.UP, new Vector3(0, -100f, 0));
				});
			}
			// T8:雑談とガッツの説明
			else if (_questController.TurnCount == 8) {
				// As on turn 9, the guts arrow appears with the second message and is cleared
				// before the third.
				this._tutorialRoot.DisplayTutorialMessage(gameObject, "う～ん……雑談で終わっちゃったね", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SAD, () => {
					this._tutorialRoot.DisplayTutorialMessage(gameObject, "でも、<color=#fe4e46>ガッツ</color>は上がるから元気出してね♪", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, () => {
						this._tutorialRoot.DestroyAll();
						this._tutorialRoot.DisplayTutorialMessage(gameObject, "そうだ！次は<color=#fe4e46>廊下</color>なんてどうかな？", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.VERY_JOY, () => {
							// 廊下のボタンに指を出す
							this._tutorialRoot.DisplayTutorialFinger(this._locationButtons[2].gameObject, TutorialFingerType.DOWN, new Vector3(0, 73f, 0));
							// タップしても反応するようにボタンをタップ可能にする
							this._tutorialRoot.CreateTutorialButton(this._locationButtons[2].GetComponent<Button>(), true);
						});
					});
					this._tutorialRoot.DisplayTutorialArrow(this._gutsWindow, TutorialArrowType.UP, new Vector3(0, -100f, 0));
				});
			}
			// T7:もう一度廊下へ案内する
			else if (_questController.TurnCount == 7) {
				// Like turn 9's ending, this ends on the submit-button finger rather than a
				// location button.
				this._tutorialRoot.DisplayTutorialMessage(gameObject, "う～ん……今回も雑談で終わっちゃったね", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SAD, () => {
					var msg = new System.Text.StringBuilder();
					msg.Append("でも諦めずに、");
					msg.AppendLine();
					msg.Append("もう一度<color=#fe4e46>廊下</color>に行ってみようよ！");
					this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SERIOUS, () => {
						this.ShowTutorialFinger();
					});
				});
			}
			// T6:評判の説明の後、自宅へ案内する
			else if (_questController.TurnCount == 6) {
				// A chain of five messages that ends by pointing at _locationButtons[3].
				var msg = new System.Text.StringBuilder();
				msg.Append("おめでとう、お願いを解決できたね♪");
				msg.AppendLine();
				msg.Append("お願いを解決すると<color=#fe4e46>評判</color>が上がるんだ");
				this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, () => {
					this._tutorialRoot.DisplayTutorialMessage(gameObject, "この<color=#fe4e46>評判</color>がMAXになると……", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SERIOUS, () => {
						msg.Clear();
						msg.Append("これはMAXになったときのお楽しみだよ☆");
						msg.AppendLine();
						msg.Append("がんばって<color=#fe4e46>評判</color>を上げてみてね♪");
						this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SHY, () => {
							msg.Clear();
							msg.Append("お願いを解決したから<color=#fe4e46>ガッツ</color>が減ってるね");
							msg.AppendLine();
							msg.Append("次に備えて、<color=#fe4e46>自宅</color>で回復しておこうか");
							this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.DEFAULT, () => {
								msg.Clear();
								msg.Append("<color=#fe4e46>ガッツ</color>が高いと、");
								msg.AppendLine();
								msg.Append("頼みごとを解決しやすくなるんだよ");
								msg.AppendLine();
								msg.Append("だから適度に<color=#fe4e46>自宅</color>で休もうね");
								this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, () => {
									//　自宅のボタンに指を出す
									this._tutorialRoot.DisplayTutorialFinger(this._locationButtons[3].gameObject, TutorialFingerType.DOWN, new Vector3(0, 73f, 0));
									// タップしても反応するようにボタンをタップ可能にする
									this._tutorialRoot.CreateTutorialButton(this._locationButtons[3].GetComponent<Button>(), true);
								});
							});
						});
					});
				});
			}
			// T5:グラウンドへ案内する
			else if (_questController.TurnCount == 5) {
				// Three messages, then a finger on _locationButtons[0].
				this._tutorialRoot.DisplayTutorialMessage(gameObject, "うんうん。ガッツが回復したみたいだね♪", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, () => {
					var msg = new System.Text.StringBuilder();
					msg.Append("だけど<color=#fe4e46>自宅</color>で休憩すると、");
					msg.AppendLine();
					msg.Append("テンションが下がるから注意してね？");
					this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SAD, () => {
						msg.Clear();
						msg.Append("それじゃ、元気も出たことだし");
						msg.AppendLine();
						msg.Append("次はグラウンドに行ってみようか");
						this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.DEFAULT, () => {
							// グラウンドのボタンに指を出す
							this._tutorialRoot.DisplayTutorialFinger(this._locationButtons[0].gameObject, TutorialFingerType.DOWN, new Vector3(0, 73f, 0));
							// タップしても反応するようにボタンをタップ可能にする
							this._tutorialRoot.CreateTutorialButton(this._locationButtons[0].GetComponent<Button>(), true);
						});
					});
				});
			}
			// T4:チャンスタイムの説明の後、教室へ案内する
			else if (_questController.TurnCount == 4) {
				// Three messages, then a finger on _locationButtons[1].
				var msg = new System.Text.StringBuilder();
				msg.Append("怪しかったけど、効き目はばっちりだったね");
				msg.AppendLine();
				msg.Append("これでクエストも有利に進められそう♪");
				this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, () => {
					msg.Clear();
					msg.Append("あれ？評判がMAXになってるね？");
					msg.AppendLine();
					msg.Append("おめでとう！<color=#fe4e46>チャンスタイム</color>に突入だよ♪");
					this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, () => {
						msg.Clear();
						msg.Append("生徒に会いに行くと");
						msg.AppendLine();
						msg.Append("<color=#fe4e46>おしゃべり</color>が発生するんだ♪");
						msg.AppendLine();
						msg.Append("さっそく<color=#fe4e46>教室</color>に行ってみようか");
						this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.VERY_JOY, () => {
							// 教室のボタンに指を出す
							this._tutorialRoot.DisplayTutorialFinger(this._locationButtons[1].gameObject, TutorialFingerType.DOWN, new Vector3(0, 73f, 0));
							// タップしても反応するようにボタンをタップ可能にする
							this._tutorialRoot.CreateTutorialButton(this._locationButtons[1].GetComponent<Button>(), true);
						});
					});
				});
			}
			// T3:おしゃべりとチャンスタイムの説明
			else if (_questController.TurnCount == 3) {
				// Three messages and no finger. ShowTutorialFinger also returns early on this
				// turn, so later location taps add no submit finger either.
				var msg = new System.Text.StringBuilder();
				msg.Append("おしゃべりでは<color=#fe4e46>好感度</color>が上がるんだよ♪");
				msg.AppendLine();
				msg.Append("わたしも、さっきより君が");
				msg.AppendLine();
				msg.Append("素敵に見えてるかも？");
				this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SHY, () => {
					msg.Clear();
					msg.Append("チャンスタイムは<color=#fe4e46>3ターン</color>だけ続くから");
					msg.AppendLine();
					msg.Append("その間に生徒に会いに行ってね♪");
					this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.VERY_JOY, () => {
						msg.Clear();
						msg.Append("ここまでお疲れさま♪");
						msg.AppendLine();
						msg.Append("ここからは君の好きな場所に行ってみよう");
						// Called without a completion callback, so the turn-3 script ends on this
						// message.
						this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY);
					});
				});
			}
			// T1:自宅へ案内する
			else if (_questController.TurnCount == 1) {
				// Two messages, then a finger chosen by the current selection.
				var msg = new System.Text.StringBuilder();
				msg.Append("3ターン経ったからチャンスタイムは終了");
				msg.AppendLine();
				msg.Append("それじゃ、最後のターンは");
				msg.AppendLine();
				msg.Append("ガッツを回復しておこうか");
				this._tutorialRoot.DisplayTutorialMessage(gameObject, msg.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, () => {
					// なつみメッセージを表示
					this._tutorialRoot.DisplayTutorialMessage(gameObject, "<color=#fe4e46>自宅</color>に行って、ゆっくり休もう♪", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.DEFAULT, () => {
						// If index 3 is already selected, it points at submit. Otherwise it points
						// at button 3 and makes it tappable.
						if (this._currentLocationIndex == 3) {
							this.ShowTutorialFinger();
						} else {
							// 自宅のボタンに指を出す
							this._tutorialRoot.DisplayTutorialFinger(this._locationButtons[3].gameObject, TutorialFingerType.DOWN, new Vector3(0, 73f, 0));
							// タップしても反応するようにボタンをタップ可能にする
							this._tutorialRoot.CreateTutorialButton(this._locationButtons[3].GetComponent<Button>(), true);
						}
					});
				});
			}
		}

		#endregion
	}
}
