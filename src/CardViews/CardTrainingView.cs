/*
 * Lets the player choose a target level for a card and spend training points to reach it, or use
 * an item to break its level limit. Show loads the current level, the level cap, the point total
 * and a map from level to point cost. Refresh then updates the labels and buttons after each
 * change of the target. Leveling up sends a consume request, refetches the card properties and
 * starts a modification animation; when it completes, the new properties go to the stored
 * callback. Show also starts a short tutorial.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GameKit;
using Lorderix.API.Cards;
using Lorderix.Structures;
using Lorderix.Tutorials;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CardViews
{
    public class CardTrainingView : MonoBehaviour
    {
        [SerializeField]
        private TutorialRoot _tutorialRoot;

        [SerializeField]
        private Text _cardName;

        [SerializeField]
        private Text _beforeLv;

        [SerializeField]
        private Text _expectedLv;

        [SerializeField]
        private Text _consumedCardExpPoint;

        [SerializeField]
        private Text _totalCardExpPoint;

        [SerializeField]
        private Button _levelUpButton;

        [SerializeField]
        private AsyncTextureLoader _cardImage;

        [SerializeField]
        private Button _plusButton;

        [SerializeField]
        private Button _minusButton;

        [SerializeField]
        private Button _executeButton;

        [SerializeField]
        private LongPressContinuation _plusLongPress;

        [SerializeField]
        private LongPressContinuation _minusLongPress;

        /// <summary>
        /// Cost of the current target level, read from the map, or 0 when the map has no entry;
        /// with a map holding 40 → 500 and target 40, it returns 500.
        /// </summary>
        private int CurrentConsumedCardExpPoint
        {
            get
            {
                if (_levelRequiredExpMap.ContainsKey(CurrentExpectedLv))
                {
                    return _levelRequiredExpMap[CurrentExpectedLv];
                }
                return 0;
            }
        }

        private int CurrentExpectedLv {
            get
            {
                return _currentExpectedLv;
            }
            set {
                // The target is clamped between one above the current level and the level cap;
                // with level 39 and cap 40, setting 41 stores 40.
                _currentExpectedLv = Mathf.Clamp(value, _currentBeforeLv + 1, _cardLevelMax);
            }
        }

        public void Show(ViewAlbum viewAlbum, int cardExpPoint, Dictionary<int, int> levelRequiredExpMap, Action<GetCardPropertiesResponse> onModifiedCallback)
        {
            _cardName.text = viewAlbum.ViewCardMaster.Card.Name;
            _levelRequiredExpMap = levelRequiredExpMap;
            _cardLevelMax = viewAlbum.ViewCard.UserCard.CurrentMaxLevel;
            _currentBeforeLv = viewAlbum.ViewCard.UserCard.Level;
            // Set through the property so the clamp applies; the target starts one level above the
            // current one.
            CurrentExpectedLv = _currentBeforeLv + 1;
            _currentTotalCardExpPoint = cardExpPoint;
            _cardId = viewAlbum.ViewCardMaster.Card.Id;

            // Each handler is removed before it is added, so repeated Show calls leave one
            // listener per event.
            _plusButton.onClick.RemoveAllListeners();
            _plusButton.onClick.AddListener(OnClickedPlusButton);

            _plusLongPress.onLongPress.RemoveAllListeners();
            _plusLongPress.onLongPress.AddListener(OnLongPressedPlusButton);

            _minusButton.onClick.RemoveAllListeners();
            _minusButton.onClick.AddListener(OnClickedMinusButton);

            _minusLongPress.onLongPress.RemoveAllListeners();
            _minusLongPress.onLongPress.AddListener(OnLongPressedMinusButton);

            Refresh();
            _cardImage.RequestedAsset = viewAlbum.SquareFrameImageAsset;
            _onModifiedCallback = onModifiedCallback;
            gameObject.SetActive(true);

            ShowTutorial();
        }

        private void Refresh()
        {
            _beforeLv.text = _currentBeforeLv.ToString();
            _expectedLv.text = CurrentExpectedLv.ToString();
            _consumedCardExpPoint.text = CurrentConsumedCardExpPoint.ToString();
            _totalCardExpPoint.text = _currentTotalCardExpPoint.ToString();

            _levelUpButton.interactable = _currentBeforeLv < _cardLevelMax;
            // Plus is enabled only below the cap and when the next level's cost fits within the
            // point total. The cap check runs first, so the next level is looked up only while it
            // is within the cap.
            _plusButton.interactable = CurrentExpectedLv < _cardLevelMax && !(_levelRequiredExpMap[CurrentExpectedLv + 1] > _currentTotalCardExpPoint);
            _minusButton.interactable = CurrentExpectedLv > _currentBeforeLv + 1;
        }

        public void OnClickedCloseButton()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shared by the click and long-press handlers; Refresh runs only when the target actually
        /// drops.
        /// </summary>
        private void DecreaseLevel()
        {
            if (CurrentExpectedLv > _currentBeforeLv + 1)
            {
                CurrentExpectedLv--;
                Refresh();
            }
        }

        private void OnClickedMinusButton()
        {
            DecreaseLevel();
        }

        private void OnLongPressedMinusButton()
        {
            DecreaseLevel();
        }

        private void IncreaseLevel()
        {
            // Uses the same condition that enables the plus button in Refresh, so a long press
            // cannot pass the cap or the point total.
            if (CurrentExpectedLv < _cardLevelMax && !(_levelRequiredExpMap[CurrentExpectedLv + 1] > _currentTotalCardExpPoint))
            {
                CurrentExpectedLv++;
                Refresh();
            }
        }

        private void OnClickedPlusButton()
        {
            IncreaseLevel();
        }

        private void OnLongPressedPlusButton()
        {
            IncreaseLevel();
        }

        public void OnClickedLevelUpButton()
        {
            // The target level's cost is checked against the point total before any request; if
            // the cost is higher, a dialog is shown and nothing is sent.
            if (_levelRequiredExpMap[CurrentExpectedLv] > _currentTotalCardExpPoint)
            {
                ModalDialog.ShowOK("確認", "育成ptが足りません");
                return;
            }

            _tutorialRoot.DestroyAll();

            // The amount sent is the map cost of the target level, the same value shown in the
            // consumed-points label.
            var request = new ConsumeCardExpPtRequest(_cardId, CurrentConsumedCardExpPoint);
            AppSceneController.CommunicateServer(request, (ConsumeCardExpPtResponse response) => {
                var cardViewRequest = new GetCardPropertiesRequest(_cardId);
                // Properties are fetched again after the consume call succeeds, so the callback
                // receives the card's updated state.
                AppSceneController.CommunicateServer(cardViewRequest, (GetCardPropertiesResponse cardViewResponse) => {
                    gameObject.SetActive(false);
                    // This view hides and the animation scene shows the modification; the callback
                    // runs only when that scene completes.
                    var parameter = CardModificationAnimationSubController.GenerateParameter(response.UserModification, () => {
                        if (_onModifiedCallback != null)
                        {
                            _onModifiedCallback(cardViewResponse);
                        }
                    });
                    AppApplication.AddSubController<CardModificationAnimationSubController>(parameter, null);

                });
            });
        }

        public void OnClickedLimitBreakButton()
        {
            var parameter = ItemUseController.GenerateParameter(_cardId, OnSelectedLimitBreakItem, null);
            AppApplication.AddSubController<ItemUseController>(parameter, null);
        }

        private void OnSelectedLimitBreakItem(ItemUseController itemUseController, Item item, int amount)
        {
            // The item's id and amount go to the server. On success the item screen is removed,
            // the callback receives the response, and this view hides once the completion dialog
            // is dismissed.
            var request = new API.Cards.LimitBreakByItemRequest(amount, _cardId, item.Id);
            AppSceneController.CommunicateServer(request, (LimitBreakByItemResponse response) => {
                AppApplication.RemoveController(itemUseController);
                _onModifiedCallback(response);
                ModalDialog.ShowOK("完了", "アイテムを使用しました", () => {
                    gameObject.SetActive(false);
                });
            });
        }

        private int _currentBeforeLv;

        private int _currentTotalCardExpPoint;

        private int _cardId;

        private int _cardLevelMax;

        private Dictionary<int, int> _levelRequiredExpMap;

        private Action<GetCardPropertiesResponse> _onModifiedCallback;

        private int _currentExpectedLv;

        /// <summary>
        /// Chains two messages and a pointer: the first message's callback shows the second, and
        /// the second's callback points a finger at the execute button and makes it a tutorial
        /// button.
        /// </summary>
        private void ShowTutorial()
        {
            Action callback2 = () => {
                _tutorialRoot.DisplayTutorialFinger(_executeButton.gameObject, TutorialFingerType.RIGHT, new Vector3(-80, 0, 0), 1f);
                _tutorialRoot.CreateTutorialButton(_executeButton, true);
            };
            Action callback1 = () => {
                var message = new StringBuilder();
                message.AppendLine("さっき<color=#fe4e46>ガチャ</color>を引いたときに、")
                       .AppendLine("<color=#fe4e46>育成pt</color>がもらえたよね？")
                       .Append("今回はそれを使ってレベルを上げてみよう♪");
                _tutorialRoot.DisplayTutorialMessage(gameObject, message.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.VERY_JOY, callback2, false);
            };

            var firstMessage = new StringBuilder();
            firstMessage.AppendLine("今回は特別に、");
            firstMessage.AppendLine("<color=#fe4e46>カード</color>をレベル39にしておいたよ♪");
            firstMessage.Append("これを最高レベルの40にしてみよう！");

            // Existing tutorial elements are cleared, so the chain starts from an empty overlay.
            _tutorialRoot.DestroyAll();
            _tutorialRoot.DisplayTutorialMessage(gameObject, firstMessage.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, callback1, false);
        }
    }
}
