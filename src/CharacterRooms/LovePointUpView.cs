/*
 * Lets the player pick a target love level and spend impression points to reach it. Show records
 * the current level, the highest level in the cost map and the points held, and sets the target
 * one level above the current one. It then wires the plus and minus buttons and their long presses
 * and points the tutorial finger at the rank-up button. Plus and minus move the target by one
 * within limits, and Refresh redraws the texts and button states after each move. Rank up sends
 * the target level to the server and passes the response to the callback once.
 */
using Lorderix.API.CharacterRooms;
using System.Collections.Generic;
using System.Linq;
using Lorderix.Tutorials;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CharacterRooms
{
    /// <summary>
    /// 好感度レベルアップ画面
    /// </summary>
    public class LovePointUpView : MonoBehaviour
    {
        [SerializeField] private TutorialRoot _tutorialRoot;
        [SerializeField] private Text _beforeLv;
        [SerializeField] private Text _expectedLv;
        [SerializeField] private Text _consumedImpressionPoint;
        [SerializeField] private Text _totalImpressionPoint;
        [SerializeField] private Button _plusButton;
        [SerializeField] private Button _minusButton;
        [SerializeField] private LongPressContinuation _plusLongPress;
        [SerializeField] private LongPressContinuation _minusLongPress;
        [SerializeField] private Button _rankUpButton;

        private int _currentBeforeLevel;
        private int _currentExpectedLevel;
        private int _maxLoveLevel;
        private int _currentTotalImpressionPt;
        private int _characterId;
        /// <summary>
        /// Target level to required points. Each entry is compared alone against the total points
        /// held, so the code treats it as the whole cost of that target.
        /// </summary>
        private Dictionary<int, int> _loveLevelRequiredPtMap;
        private OnIncreasedLovePtDelegate _callback;

        public void Show(
            UserCharacter userCharacter,
            Dictionary<int, int> loveLevelRequiredPtMap,
            int impressionPt,
            OnIncreasedLovePtDelegate increasedLovePtCallback)
        {
            _characterId = userCharacter.CharacterId;
            _callback = increasedLovePtCallback;
            // With an empty map the maximum falls back to the current level, so the plus and
            // rank-up buttons stay disabled.
            _maxLoveLevel = loveLevelRequiredPtMap.Any() ? loveLevelRequiredPtMap.Keys.Max() : userCharacter.LoveLevel;
            _currentBeforeLevel = userCharacter.LoveLevel;
            // At level 3 with maximum 10 the target starts at 4; at level 10 it is min(10, 11) =
            // 10, equal to the current level, so rank up stays off.
            _currentExpectedLevel = System.Math.Min(_maxLoveLevel, userCharacter.LoveLevel + 1);
            _currentTotalImpressionPt = impressionPt;
            _loveLevelRequiredPtMap = loveLevelRequiredPtMap;

            // Old listeners are removed so that repeated Show calls do not stack handlers.
            _plusButton.onClick.RemoveAllListeners();
            _plusButton.onClick.AddListener((OnClickedPlusButton));
            _plusLongPress.onLongPress.RemoveAllListeners();
            _plusLongPress.onLongPress.AddListener(OnLongPressedPlusButton);
            _minusButton.onClick.RemoveAllListeners();
            _minusButton.onClick.AddListener((OnClickedMinusButton));
            _minusLongPress.onLongPress.RemoveAllListeners();
            _minusLongPress.onLongPress.AddListener(OnLongPressedMinusButton);

            Refresh();
            
            _tutorialRoot.DestroyAll();
            _tutorialRoot.DisplayTutorialFinger(
                _rankUpButton.gameObject,
                TutorialFingerType.DOWN,
                new Vector3(0, 50, 0),
                1);
            _tutorialRoot.CreateTutorialButton(_rankUpButton, true);
            
            gameObject.SetActive(true);
        }

        private void Refresh()
        {
            _beforeLv.text = $"Lv {_currentBeforeLevel}";
            _expectedLv.text = $"Lv {_currentExpectedLevel}";
            _consumedImpressionPoint.text = CurrentConsumeImpressionPt().ToString();
            _totalImpressionPoint.text = _currentTotalImpressionPt.ToString();
            
            // The cost lookup runs only after the maximum check, so it never asks for a level
            // above the maximum. For example, with target 4, cost 300 for level 5 and 250 points
            // held, plus is disabled.
            _plusButton.interactable = _currentExpectedLevel < _maxLoveLevel;
            if (_plusButton.interactable)
            {
                _plusButton.interactable = _loveLevelRequiredPtMap[_currentExpectedLevel + 1] <= _currentTotalImpressionPt;
            }

            // The target cannot drop below one level above the current level.
            _minusButton.interactable = _currentExpectedLevel > (_currentBeforeLevel + 1);
            _rankUpButton.interactable = _currentExpectedLevel > _currentBeforeLevel;
        }

        private int CurrentConsumeImpressionPt()
        {
            return _loveLevelRequiredPtMap.Any() ? _loveLevelRequiredPtMap[_currentExpectedLevel] : 0;
        }

        public void OnClickedCancelButton()
        {
            gameObject.SetActive(false);
        }

        private void OnClickedMinusButton()
        {
            DecreaseLevel();
        }

        private void OnClickedPlusButton()
        {
            IncreaseLevel();
        }

        private void OnLongPressedMinusButton()
        {
            DecreaseLevel();
        }
        
        private void OnLongPressedPlusButton()
        {
            IncreaseLevel();
        }

        private void DecreaseLevel()
        {
            // Same floor that Refresh uses for the minus button, so repeated long-press calls stop
            // there.
            if (this._currentExpectedLevel <= this._currentBeforeLevel + 1){
                return;
			}
			_currentExpectedLevel--;
			this.Refresh();
        }
        
        private void IncreaseLevel()
        {
            // Same limits as Refresh, with the maximum check first so the lookup stays within the
            // map's keys.
            if (_currentExpectedLevel >= _maxLoveLevel || _loveLevelRequiredPtMap[_currentExpectedLevel + 1] > _currentTotalImpressionPt){
				return;
			}
            _currentExpectedLevel++;
            Refresh();
        }

        public void OnClickedLoveRankUpButton()
        {
            if (_currentExpectedLevel <= _currentBeforeLevel)
            {
                return;
            }

            // If the cost exceeds the points held, a message is shown and the server is not
            // called.
            if (_loveLevelRequiredPtMap[_currentExpectedLevel] > _currentTotalImpressionPt)
            {
                ModalDialog.ShowOK("確認", "印象値が足りません", null, ModalDialog.SizeType.S);
                return;
            }
            
            _tutorialRoot.DestroyAll();
            
            // Only the character and the target level are sent; the response carries the updated
            // character, a message and the remaining points.
            var testRequest = new UseImpressionPtRequest(_characterId ,_currentExpectedLevel);
            AppSceneController.CommunicateServer<UseImpressionPtResponse>(testRequest, (response) =>
            {
                gameObject.SetActive(false);
                if (_callback != null)
                {
                    // Cleared after use so one Show produces at most one callback.
                    _callback(response.UserCharacter, response.Message, response.ImpressionPt.Amount, response.UserModification);
                    _callback = null;
                }
            });
        }

        public delegate void OnIncreasedLovePtDelegate(UserCharacter character, CharacterRoomMessage message, int newImpressionPt, UserModification modification);
    }
}
