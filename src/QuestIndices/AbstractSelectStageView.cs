/*
 * Shows a quest's stages as a selectable list, with task and quest progress percentages, a banner
 * and the characters of the selected stage. Show rebuilds one SelectStageViewItem per stage,
 * indexed by stage id, and gives each item SetCurrentStage as its selection callback; it then
 * selects the first stage. SetCurrentStage highlights one item, swaps the banner and rebuilds the
 * character icons, calling the overridable PreSetCurrentStageCharacter hook just before it adds
 * them. The submit button passes the current stage and a close action to the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
    public abstract class AbstractSelectStageView : MonoBehaviour
    {
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private GameObject _itemPrefab;
        [SerializeField] private Text _taskProgressPercent;
        [SerializeField] private Text _questProgressPercent;
        [SerializeField] protected GameObject _charactersRect;
        [SerializeField] protected GameObject _characterPrefab;
        [SerializeField] private AsyncTextureLoader _banner;

        /// <summary>
        /// Kept from Show so SetCurrentStage can resolve a stage's CharacterIds into Character
        /// objects.
        /// </summary>
        List<Character> _characters;
        Action<QuestStage, Action> _onClickedSubmitButton;
        private Dictionary<int, SelectStageViewItem> _selectStageViewItems = new Dictionary<int, SelectStageViewItem>();
        private QuestStage _currentStage;

        public bool Initialized { get; protected set; }

        public virtual void Show(Quest quest, List<QuestStage> stages, List<Character> characters, List<UserClearedQuestStage>clearedQuestStages, Dictionary<int, QuestStageClearedStatus> stageIdClearedStatusMap, List<QuestTask> tasks, float stagesProgress, float tasksProgress, Action<QuestStage, Action> onClickedSubmitButton)
        {
            _characters = characters;

            Initialized = true;
            gameObject.SetActive(true);

            foreach (Transform child in _scrollRect.content)
            {
                Destroy(child.gameObject);
            }

            _selectStageViewItems.Clear();
            foreach (var stage in stages)
            {
                var obj = Instantiate(_itemPrefab);
                obj.transform.SetParent(_scrollRect.content, false);
                var item = obj.GetComponent<SelectStageViewItem>();
                // Find returns null for a stage with no cleared record, and the item receives that
                // null.
                var clearedQuestStage = clearedQuestStages.Find(a => a.QuestStageId == stage.Id);
                var tasksByStageId = tasks.Where(a => a.StageId == stage.Id).ToList();
                // The indexer throws if stageIdClearedStatusMap has no entry for a stage id.
                item.Show(stage, clearedQuestStage, stageIdClearedStatusMap[stage.Id], tasksByStageId, SetCurrentStage);
                // Add throws if two stages share an id.
                _selectStageViewItems.Add(stage.Id, item);
            }

            // Progress is a fraction from 0 to 1, e.g. 0.456 becomes 45.6, which Math.Round turns
            // into 46, shown as "46%".
            var taskProgressPercent = $"{Math.Round(tasksProgress * 100)}%";
            var questProgresspercent = $"{Math.Round(stagesProgress * 100)}%";
            _taskProgressPercent.text = taskProgressPercent;
            _questProgressPercent.text = questProgresspercent;

            // First throws on an empty stage list, and this runs before the submit callback below
            // is stored.
            SetCurrentStage(stages.First());

            _onClickedSubmitButton = onClickedSubmitButton;            
        }

        public void OnClickedSubmitButton()
        {
            if (_onClickedSubmitButton != null)
            {
                // The second argument lets the caller hide this view once it has handled the
                // submission.
                _onClickedSubmitButton(_currentStage, () => gameObject.SetActive(false));    
            }
        }
        
        public void SetCurrentStage(QuestStage stage)
        {
            _currentStage = stage;
            // Every item is un-highlighted before the chosen one is marked, so only one item shows
            // as current.
            _selectStageViewItems.Values.ToList().ForEach(x => x.SetCurrent(false));
            // Throws if the stage was not part of the list given to the latest Show.
            _selectStageViewItems[stage.Id].SetCurrent(true);
            _banner.RequestedAsset = Quest.GetThumbnailImageAsset(stage.Id);
            
            foreach (Transform child in _charactersRect.transform)
            {
                Destroy(child.gameObject);
            }

            // The hook runs after the old icons are queued for destruction and before the new ones
            // are created.
            PreSetCurrentStageCharacter();
            // Single throws if a character id matches none, or more than one, of the characters
            // given to Show.
            foreach (var character in stage.CharacterIds.Select(x => _characters.Single(y => y.Id == x)))
            {
                var obj = Instantiate(_characterPrefab);
                obj.transform.SetParent(_charactersRect.transform, false);
                var characterItem = obj.GetComponent<StageCharacterItem>();
                characterItem.Show(character.Id, character.Name);
            }
        }

        protected virtual void PreSetCurrentStageCharacter()
        {
        }
    }
}
