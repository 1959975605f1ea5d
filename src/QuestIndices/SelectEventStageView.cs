/*
 * Fills the event variant of the stage list. It first passes the shared arguments to the base
 * Show. It then writes the event ranking and point labels and a title of the quest's main name,
 * with the sub name on a second line when present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
	[AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.SelectStageView")]
	public class SelectEventStageView : AbstractSelectStageView
	{
		[SerializeField] Text _currentQuestTitleLabel = null;
		[SerializeField] Text _eventRanking = null;
		[SerializeField] Text _eventPoint = null;

		public void Show(Quest quest, List<QuestStage> stages, List<Character> characters, List<UserClearedQuestStage> clearedQuestStages, Dictionary<int, QuestStageClearedStatus> stageIdClearedStatusMap, List<QuestTask> tasks, int favoriteCharacterId, float stagesProgress, float tasksProgress, int eventRanking, int eventPt, Action<QuestStage, Action> onClickedSubmitButton)
		{
			base.Show(quest, stages, characters, clearedQuestStages, stageIdClearedStatusMap, tasks, stagesProgress, tasksProgress, onClickedSubmitButton);

			// A ranking of 12 and 300 points render as "12位" and "300pt".
			_eventRanking.text = string.Format("{0}位", eventRanking);
			_eventPoint.text = string.Format("{0}pt", eventPt);

			_currentQuestTitleLabel.text = quest.MainName;
			// With an empty or null sub name, the title is only the main name.
			if (!string.IsNullOrEmpty(quest.SubName))
			{
				var sb = new StringBuilder(_currentQuestTitleLabel.text);
				sb.AppendLine();
				sb.Append(quest.SubName);
				_currentQuestTitleLabel.text = sb.ToString();
			}
		}
	}
}
