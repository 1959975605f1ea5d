/*
 * Renders one stage row in a stage list: its name, AP cost, status badge and task stars.
 * SetCurrent switches between the normal and the selected background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
	[AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.SelectStageViewItem")]
	public class SelectStageViewItem : MonoBehaviour
	{
		[SerializeField] Text _title = null;
		[SerializeField] Text _cost = null;
		[SerializeField] Button _button = null;
		[SerializeField] Image _new = null;
		[SerializeField] Image _clear = null;
		[SerializeField] Image _complete = null;
		[SerializeField] Image _background = null;
		[SerializeField] Image _selectedBackground = null;
		[SerializeField] Image[] _achievementStars = null;

		public void Show(QuestStage stage, UserClearedQuestStage clearedQuestStage, QuestStageClearedStatus clearedStatus, List<QuestTask> tasks, Action<QuestStage> onClickedCallback)
		{
			_title.text = stage.Name;
			_cost.text = "消費AP " + stage.Cost.ToString();
			// The old listener is removed so that a reused row only reports its current stage.
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(() =>
			{
				onClickedCallback(stage);
			});

			// At most one of the three badges is visible. A status other than New, Clear or
			// Complete hides all three.
			_new.gameObject.SetActive(clearedStatus == QuestStageClearedStatus.New);
			_clear.gameObject.SetActive(clearedStatus == QuestStageClearedStatus.Clear);
			_complete.gameObject.SetActive(clearedStatus == QuestStageClearedStatus.Complete);

			// Updates stars for the first min(task count, star count) tasks. With 3 tasks and 2
			// stars, only 2 are set, and stars beyond the task count keep their earlier state.
			for (var i = 0; i < tasks.Count; i++)
			{
				if (i >= _achievementStars.Length)
				{
					break;
				}

				var achievementStar = _achievementStars[i];
				// A stage with no cleared record shows no achieved stars.
				var achievementStarAchieved = clearedQuestStage == null ? false : clearedQuestStage.CompletedTaskIds.Contains(tasks[i].Id);

				achievementStar.gameObject.SetActive(achievementStarAchieved);
			}
		}

		/// <summary>
		/// Exactly one of the two backgrounds is active.
		/// </summary>
		public void SetCurrent(bool current)
		{
			_selectedBackground.gameObject.SetActive(current);
			_background.gameObject.SetActive(!current);
		}
	}
}
