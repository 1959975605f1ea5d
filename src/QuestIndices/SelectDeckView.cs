/*
 * Shows a quest stage's deck selection screen. Show stores the decks, stage id and submit
 * callback, and fills the stage's task stars and mission info. It then picks the starting deck and
 * renders it through ShowDeck. The forward and back buttons move a wrapping index over the same
 * deck list and re-render through ShowDeck. That index also backs CurrentDeck. Each ShowDeck call
 * also restarts a chained tutorial sequence. OnClickedQuestRewardButton uses the stage id saved by
 * Show to request rewards from the server.
 */
using Lorderix.API.Quests;
using Lorderix.Structures;
using Lorderix.Tutorials;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
	[AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.SelectDeckView")]
	public class SelectDeckView : MonoBehaviour
	{
		[SerializeField] TutorialRoot _tutorialRoot = null;
		[SerializeField] AsyncTextureLoader[] _deckCharacterImages = null;
		[SerializeField] Text _offensePowerLabel = null;
		[SerializeField] Text _defensePowerLabel = null;
		[SerializeField] Text _totalPowerLabel = null;
		[SerializeField] Text _deckNameLabel = null;
		[SerializeField] Text _deckSynchronizeSkillName = null;
		[SerializeField] Text _deckSynchronizeSkillCountText = null;
		[SerializeField] Button _showTaskDetailButton = null;
		[SerializeField] Button _deckForwardButton = null;
		[SerializeField] Button _deckBackButton = null;
		[SerializeField] GameObject _deckPositionImagePrefab = null;
		[SerializeField] RectTransform _deckPositionParent = null;
		[SerializeField] Image _starOn1 = null;
		[SerializeField] Image _starOn2 = null;
		[SerializeField] Image _starOn3 = null;
		[SerializeField] Image _starOff1 = null;
		[SerializeField] Image _starOff2 = null;
		[SerializeField] Image _starOff3 = null;
		[SerializeField] AsyncTextureLoader _lastMissionCharacterImage = null;
		[SerializeField] RawImage _lastMissionDeckTypeImage = null;
		[SerializeField] Text _lastMissionCharacterMessage = null;
		[SerializeField] AsyncTextureLoader[] _randomMissionCharacterImages = null;
		[SerializeField] RawImage[] _randomMissionDeckTypeImage = null;
		[SerializeField] Texture _offensePowerTexture = null;
		[SerializeField] Texture _defensePowerTexture = null;
		[SerializeField] Texture _totalPowerTexture = null;
		[SerializeField] Text _stageName = null;
		[SerializeField] TensionRewardsView _tensionRewardView = null;
		[SerializeField] GameObject _synchronizeSkillCharacterImage = null;
		[SerializeField] GameObject _organizeDeckButton = null;

		/// <summary>
		/// Set by Show and invoked by OnClickedSubmitButton, so submitting before any Show call has
		/// nothing to invoke.
		/// </summary>
		Action _callback = null;
		/// <summary>
		/// Kept from the last Show so that OnClickedQuestRewardButton can request rewards for that
		/// stage.
		/// </summary>
		int _stageId = 0;
		/// <summary>
		/// Position in _decks shared by ShowDeck, the forward and back handlers and CurrentDeck.
		/// </summary>
		int _currentDeckIndex = 0;
		bool _eventStage = false;
		List<ViewDeck> _decks = null;

		public bool EventStage { get { return _eventStage; } }

		public void Show(List<ViewDeck> decks, int? selectedDeckId, QuestMission lastMission, List<QuestMission> randomMissions, UserClearedQuestStage clearedQuestStage, List<ViewQuestTask> tasks, QuestStage stage, Action callback, Action<List<ViewQuestTask>> onClickedTaskDetailsOpenButton)
		{
			this._callback = callback;

			_stageId = stage.Id;
			_eventStage = stage.IsEventStage;

			this.gameObject.SetActive(true);

			_decks = decks;

			// Listeners are cleared before adding, so calling Show again on a reused view does not
			// stack handlers from earlier calls.
			_showTaskDetailButton.onClick.RemoveAllListeners();
			_showTaskDetailButton.onClick.AddListener(() =>
			{
				onClickedTaskDetailsOpenButton(tasks);
			});

			_deckForwardButton.onClick.RemoveAllListeners();
			_deckForwardButton.onClick.AddListener(() =>
			{
				OnClickedDeckForward();
			});

			_deckBackButton.onClick.RemoveAllListeners();
			_deckBackButton.onClick.AddListener(() =>
			{
				OnClickedDeckBack();
			});

			// Position markers are only ever added, never removed: starting at the current child
			// count, this tops them up to the deck count. With 2 existing markers and 4 decks, it
			// adds 2 more.
			for (var i = _deckPositionParent.childCount; i < _decks.Count; i++)
			{
				var instantiated = GameObject.Instantiate(_deckPositionImagePrefab);
				instantiated.transform.SetParent(_deckPositionParent, false);
			}

			// A stage with no cleared record counts as having no completed tasks, so every star
			// shows its off image.
			var completedTaskIds = clearedQuestStage == null ? new List<int>() : clearedQuestStage.CompletedTaskIds;

			{
				var completed = completedTaskIds.Contains(tasks[0].QuestTask.Id);
				_starOn1.gameObject.SetActive(completed);
				_starOff1.gameObject.SetActive(!completed);
			}

			{
				var completed = completedTaskIds.Contains(tasks[1].QuestTask.Id);
				_starOn2.gameObject.SetActive(completed);
				_starOff2.gameObject.SetActive(!completed);
			}

			{
				var completed = completedTaskIds.Contains(tasks[2].QuestTask.Id);
				_starOn3.gameObject.SetActive(completed);
				_starOff3.gameObject.SetActive(!completed);
			}

			// With no last mission, these widgets keep whatever they showed before.
			if (lastMission != null)
			{
				_lastMissionCharacterImage.RequestedAsset = Character.GetSmallImageAsset(lastMission.CharacterId);
				SetBattleDeckTypeTexture(_lastMissionDeckTypeImage, lastMission.BattleDeckType);
				_lastMissionCharacterMessage.text = lastMission.DisplayMessage;
			}

			// Each random mission fills the image and deck type slots at the same index, so the
			// list must not be longer than either array.
			for (var i = 0; i < randomMissions.Count; i++)
			{
				_randomMissionCharacterImages[i].RequestedAsset = Character.GetSmallImageAsset(randomMissions[i].CharacterId);
				SetBattleDeckTypeTexture(_randomMissionDeckTypeImage[i], randomMissions[i].BattleDeckType);
			}

			_stageName.text = stage.Name;

			// FindIndex returns -1 when the selected deck id is not in the list, and the first
			// deck is then shown instead.
			_currentDeckIndex = selectedDeckId.HasValue ? Math.Max(0, decks.FindIndex(x => x.UserDeck.DeckId == selectedDeckId.Value && selectedDeckId.HasValue)) : 0;

			ShowDeck(_currentDeckIndex);
		}

		public void OnClickedQuestRewardButton()
		{
			var request = new GetTensionRewardsRequest(_stageId);
			AppSceneController.CommunicateServer<GetTensionRewardsResponse>(request, response =>
			{
				_tensionRewardView.Show(response.ViewQuestTensionRewards);
			});
		}

		/// <summary>
		/// Does nothing for an empty deck list. Otherwise it writes each card's image into the slot
		/// with the same index, so image slots past the card count keep their earlier assets. The
		/// power labels are sums over the deck's cards. For example, offense values 100, 250 and 50
		/// show as 350.
		/// </summary>
		void ShowDeck(int index)
		{
			if (_decks.Count == 0)
			{
				return;
			}

			var deck = _decks[index];
			foreach (var fw in deck.ViewCards.Select((v, i) => new {v, i}))
			{
				_deckCharacterImages[fw.i].RequestedAsset = fw.v.SquareFrameImageAsset;
			}
			_deckNameLabel.text = deck.UserDeck.Name;
			_offensePowerLabel.text = deck.ViewCards.Sum(a => a.OffensePower).ToString();
			_defensePowerLabel.text = deck.ViewCards.Sum(a => a.DefensePower).ToString();
			_totalPowerLabel.text = deck.ViewCards.Sum(a => a.TotalPower).ToString();

			// With no synchronize skill name, a fixed placeholder is shown and the count text is
			// cleared.
			if (string.IsNullOrEmpty(deck.SynchronizeSkillName))
			{
				_deckSynchronizeSkillName.text = "なし";
				_deckSynchronizeSkillCountText.text = string.Empty;
			}
			else
			{
				_deckSynchronizeSkillName.text = deck.SynchronizeSkillName;
				_deckSynchronizeSkillCountText.text = deck.SynchronizeCount.ToString() + "人発動中";
			}

			// The tutorial steps below are defined last to first, because each lambda must refer
			// to an already assigned next step. The chain starts at the block at the end. From
			// there it runs callback1, callback2, callback3, callback4 and callback5. The last
			// step points a finger at the deck organize button and registers it as a tutorial
			// button. This whole chain is rebuilt and restarted on every ShowDeck call, including
			// deck switches.
			ChangeDeckPositionImage(index);

			Action callback5 = () =>
			{
				_tutorialRoot.DisplayTutorialFinger(_organizeDeckButton, TutorialFingerType.DOWN, new Vector3(0f, 50f, 0f), 1f);
				_tutorialRoot.CreateTutorialButton(_organizeDeckButton.GetComponent<Button>(), true);
			};

			Action callback4 = () =>
			{
				var sb = new StringBuilder();
				sb.Append("さっき手に入れた<color=#fe4e46>カード</color>を");
				sb.AppendLine();
				sb.Append("<color=#fe4e46>デッキ</color>に入れてみよう♪");

				_tutorialRoot.DisplayTutorialMessage(this.gameObject, sb.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.JOY, callback5);
			};

			Action callback3 = () =>
			{
				var sb = new StringBuilder();
				sb.Append("あっ、<color=#fe4e46>クエスト</color>に行く前に");
				sb.AppendLine();
				sb.Append("<color=#fe4e46>デッキ編成</color>をしないと！");

				_tutorialRoot.DestroyAll();
				_tutorialRoot.DisplayTutorialMessage(this.gameObject, sb.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.JOY, callback4);
			};

			Action callback2 = () =>
			{
				_tutorialRoot.DestroyAll();

				_tutorialRoot.DisplayTutorialArrow(this.gameObject, TutorialArrowType.LEFT, new Vector3(0f, 50f, 0f), null);

				var sb = new StringBuilder();
				sb.Append("ここで<color=#fe4e46>ステージ</color>の情報を確認できるよ");
				sb.AppendLine();
				sb.Append("出発前にしっかり見ておこうね♪");

				_tutorialRoot.DisplayTutorialMessage(this.gameObject, sb.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, callback3);
			};

			Action callback1 = () =>
			{
				_tutorialRoot.DisplayTutorialArrow(_synchronizeSkillCharacterImage, TutorialArrowType.DOWN_RIGHT_OBLIQUE, new Vector3(0f, 50f, 0f), null);

				var sb = new StringBuilder();
				sb.Append("それから、<color=#fe4e46>リーダー</color>と関係ある生徒には、");
				sb.AppendLine();
				sb.Append("<color=#fe4e46>相性スキル</color>の効果が上がるよ♪");

				_tutorialRoot.DisplayTutorialMessage(this.gameObject, sb.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, callback2);
			};

			{
				var sb = new StringBuilder();
				sb.Append("ここに<color=#fe4e46>相性スキル</color>っていうのがあるよね？");
				sb.AppendLine();
				sb.Append("これは<color=#fe4e46>リーダー</color>の生徒が持ってる");
				sb.AppendLine();
				sb.Append("特別なスキルだよ♪");

				_tutorialRoot.DestroyAll();
				_tutorialRoot.DisplayTutorialMessage(this.gameObject, sb.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.DEFAULT, callback1);
			}
		}

		/// <summary>
		/// Turns on only the marker whose sibling index equals the deck index. Every child of the
		/// parent must carry a Toggle.
		/// </summary>
		void ChangeDeckPositionImage(int index)
		{
			foreach (RectTransform rect in _deckPositionParent)
			{
				var toggle = rect.GetComponent<Toggle>();
				toggle.isOn = rect.GetSiblingIndex() == index;
			}
		}

		void OnClickedDeckForward()
		{
			// Wraps past the last deck: with 3 decks, index 2 goes to (2 + 1) % 3 = 0.
			_currentDeckIndex = (_currentDeckIndex + 1) % _decks.Count;
			ShowDeck(_currentDeckIndex);
		}

		void OnClickedDeckBack()
		{
			// Adding the count before the modulo keeps the result non-negative: with 3 decks,
			// index 0 goes to (0 - 1 + 3) % 3 = 2.
			_currentDeckIndex = (_currentDeckIndex - 1 + _decks.Count) % _decks.Count;
			ShowDeck(_currentDeckIndex);
		}

		public void OnClickedSubmitButton()
		{
			_callback();
		}

		/// <summary>
		/// Valid only after Show has supplied a non-empty deck list.
		/// </summary>
		public UserDeck CurrentDeck
		{
			get { return _decks[_currentDeckIndex].UserDeck; }
		}

		/// <summary>
		/// Deck types other than the three listed leave the image's texture unchanged.
		/// </summary>
		public void SetBattleDeckTypeTexture(RawImage rawImage, BattleDeckType battleDeckType)
		{
			switch (battleDeckType)
			{
				case BattleDeckType.PveOffense:
					rawImage.texture = _offensePowerTexture;
					break;
				case BattleDeckType.PveDefense:
					rawImage.texture = _defensePowerTexture;
					break;
				case BattleDeckType.PveTotal:
					rawImage.texture = _totalPowerTexture;
					break;
				default:
					break;
			}
		}
	}
}
