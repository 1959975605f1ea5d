/*
 * Fills the quest selection screen. It picks the main quest with the highest OrderNum as the
 * "next" quest, shows that quest's first stage in sorted order, and wires the list, next quest and
 * event quest buttons. Each button sends a quest to the caller together with Hide, which lets the
 * receiver close this view. Ends by pointing the tutorial at the first quest list item.
 */
using Lorderix.Structures;
using Lorderix.Tutorials;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
	[AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.SelectQuestView")]
	public class SelectQuestView : MonoBehaviour
	{
		[SerializeField] TutorialRoot _tutorialRoot = null;
		[SerializeField] QuestListWindow _questListWindow = null;
		[SerializeField] AsyncTextureLoader _nextStageBanner = null;
		[SerializeField] AsyncTextureLoader _eventQuestBanner = null;
		[SerializeField] Button _nextQuestButton = null;
		[SerializeField] Button _eventQuestButton = null;
		[SerializeField] GameObject _eventQuestObject = null;
		[SerializeField] Text _nextQuestTitle = null;
		[SerializeField] Text _nextStageTitle = null;

		public bool Initialized { get; private set; }

		public void Show(List<Quest> mainQuests, Quest eventQuest, Event currentEvent, List<QuestStage> stages, Action<Quest, Action> onSubmitCallBack)
		{
			// With no main quests, only the title is cleared. The view is not activated and
			// Initialized stays as it was.
			if (mainQuests.Count == 0)
			{
				_nextQuestTitle.text = string.Empty;
				return;
			}

			// For OrderNum values 1, 4 and 3, the quest with 4 is chosen.
			var mostAdvancedQuest = mainQuests.OrderByDescending(a => a.OrderNum).First();

			_nextQuestTitle.text = mostAdvancedQuest.MultiLineName;

			// First throws if the stage list has no stage for the chosen quest, so the caller must
			// supply at least one.
			var currentStage = QuestStage.GenerateSortedList(stages.Where(a => a.QuestId == mostAdvancedQuest.Id)).First();
			_nextStageTitle.text = currentStage.Name;

			this.gameObject.SetActive(true);

			Initialized = true;

			_questListWindow.Show(mainQuests, quest =>
			{
				onSubmitCallBack(quest, Hide);
			});

			_nextQuestButton.onClick.RemoveAllListeners();
			_nextQuestButton.onClick.AddListener(() =>
			{
				onSubmitCallBack(mostAdvancedQuest, Hide);
			});

			_eventQuestButton.onClick.RemoveAllListeners();
			_eventQuestButton.onClick.AddListener(() =>
			{
				// Bound even when eventQuest is null; the event section's visibility below depends
				// only on currentEvent.
				onSubmitCallBack(eventQuest, Hide);
			});

			_nextStageBanner.RequestedAsset = Quest.GetThumbnailImageAsset(currentStage.Id);

			// Without a current event, the event section is hidden and its banner request is
			// cleared.
			if (currentEvent != null)
			{
				_eventQuestObject.SetActive(true);
				_eventQuestBanner.RequestedAsset = currentEvent.BannerImageAsset;
			}
			else
			{
				_eventQuestObject.SetActive(false);
				_eventQuestBanner.RequestedAsset = null;
			}

			_tutorialRoot.DisplayTutorialFinger(this.gameObject, TutorialFingerType.DOWN, new Vector3(191f, 158f, 0f), 1f);

			// Needs at least one QuestListWindowItem under the list window, with a Button on it.
			var questButton = _questListWindow.GetComponentInChildren<QuestListWindowItem>().GetComponent<Button>();
			_tutorialRoot.CreateTutorialButton(questButton, true);
		}

		void Hide()
		{
			this.gameObject.SetActive(false);
		}
	}
}
