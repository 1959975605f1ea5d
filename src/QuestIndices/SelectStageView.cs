/*
 * Shows a normal quest's stage list through the base view. It adds the quest title and a tutorial
 * finger on the submit button. It also extends the base's stage character setup with one extra
 * item for the favorite character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
	[AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.SelectStageView")]
    public class SelectStageView : AbstractSelectStageView
	{
		[SerializeField] Tutorials.TutorialRoot _tutorialRoot = null;
		[SerializeField] Text _currentQuestTitleLabel = null;
		[SerializeField] GameObject _submitButton = null;

		int _favoriteCharacterId = default(int);

		public void Show(Quest quest, List<QuestStage> stages, List<Character> characters, List<UserClearedQuestStage> clearedQuestStages, Dictionary<int, QuestStageClearedStatus> stageIdClearedStatusMap, List<QuestTask> tasks, int favoriteCharacterId, float stagesProgress, float tasksProgress, int eventRanking, int eventPt, Action<QuestStage, Action> onClickedSubmitButton)
		{
			// Stored before base.Show runs, so the override below reads this call's value if the
			// base invokes it during Show.
			this._favoriteCharacterId = favoriteCharacterId;
			base.Show(quest, stages, characters, clearedQuestStages, stageIdClearedStatusMap, tasks, stagesProgress, tasksProgress, onClickedSubmitButton);

			_currentQuestTitleLabel.text = quest.MultiLineName;

			// Earlier tutorial objects are cleared before the finger and the tutorial button are
			// placed on the submit button.
			_tutorialRoot.DestroyAll();
			_tutorialRoot.DisplayTutorialFinger(_submitButton, Tutorials.TutorialFingerType.DOWN, new Vector3(0f, 50f, 0f), 1f);
			_tutorialRoot.CreateTutorialButton(_submitButton.GetComponent<Button>(), true);
		}

		/// <summary>
		/// Runs the base setup first, then appends one more character item under the inherited
		/// character container. The item shows the favorite character with a fixed label.
		/// </summary>
		protected override void PreSetCurrentStageCharacter()
		{
			base.PreSetCurrentStageCharacter();

			var instantiated = GameObject.Instantiate(_characterPrefab);
			instantiated.transform.SetParent(_charactersRect.transform, false);
			var item = instantiated.GetComponent<StageCharacterItem>();
			item.Show(_favoriteCharacterId, "お気に入り生徒");
		}
	}
}
