/*
 * Drives the deck editing screen. Show stores a server-loaded deck and records its card ids and
 * power totals as a baseline, and Refresh redraws slots, totals, differences from that baseline
 * and the favorite mark from the in-memory deck. A slot tap opens the card list, and the chosen
 * card is fetched and placed into the deck; the synchronize skill is refetched when slot 0, the
 * leader, changes. IsDeckModified compares current card ids with the baseline and gates saving,
 * deck switching and the unsaved-changes dialog. In the tutorial, the recommend and save steps
 * chain scripted messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GameKit;
using Lorderix.API;
using Lorderix.API.Decks;
using Lorderix.Decks;
using Lorderix.Structures;
using Lorderix.Tutorials;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Decks {
    public class DeckView : MonoBehaviour {

        [SerializeField]
        private DeckController _deckController = null;
        [SerializeField]
        private TutorialRoot _tutorialRoot = null;
        [SerializeField]
        private Slot[] _slots = null;
        [SerializeField]
        private CardListView _cardListView = null;
        [SerializeField]
        private DeckListView _deckListView = null;
        [SerializeField]
        private SynchronizeSkillView _synchronizeSkillView = null;
        [SerializeField]
        private Text _deckName = null;
        [SerializeField]
        private Text _synchronizeSkillName = null;
        [SerializeField]
        private Text _synchronizeCount = null;
        [SerializeField]
        private GameObject _synchronizeSkillButton = null;
        [SerializeField]
        private Text _totalAtText = null;
        [SerializeField]
        private Text _totalDfText = null;
        [SerializeField]
        private Text _totalAtAndDfText = null;
        [SerializeField]
        private Text _diffAtText = null;
        [SerializeField]
        private Text _diffDfText = null;
        [SerializeField]
        private Text _diffAtAndDfText = null;
        [SerializeField]
        private RecommendDeckView _recommendDeckView = null;
        [SerializeField]
        private Image _favoliteMark = null;
        [SerializeField]
        private Button _noneFavoliteMark = null;
        [SerializeField]
        private Button _recommendButton = null;
        [SerializeField]
        private Button _saveDeckButton = null;
        [SerializeField]
        private Color _increasedValueColor = Color.white;
        [SerializeField]
        private Color _decreasedValueColor = Color.white;
        [SerializeField]
        private GameObject _currentDeckAlert = null;

        /// <summary>
        /// Tap sound played whenever the left or right deck-switch buttons move to another deck.
        /// </summary>
        private Asset _buttonSE = AssetDictionary.GetSoundEffect("tap");
        private ViewDeck _viewDeck = null;
        /// <summary>
        /// Totals captured by Show. Refresh shows the current totals minus these, so the
        /// differences go back to empty whenever another deck is loaded.
        /// </summary>
        private int _orignalDeckTotalAt;
        private int _orignalDeckTotalDf;
        private int _orignalDeckTotalAtAndDf;
        /// <summary>
        /// Non-null card ids in slot order as last loaded or saved. IsDeckModified compares them
        /// with _currentDeckCardIds, which Refresh rebuilds after every edit.
        /// </summary>
        private int[] _beforeDeckCardIds = null;
        private int[] _currentDeckCardIds = null;
        /// <summary>
        /// Highest deck id; ChangeDeckLeft and ChangeDeckRight wrap the deck id within 1 to this
        /// value.
        /// </summary>
        private int _maxDeckId;
        /// <summary>
        /// Deck used by the current quest, or null. When it is the shown deck, Refresh makes the
        /// slots unclickable, disables the recommend button and shows the alert.
        /// </summary>
        private int? _currentQuestDeckId;
        public Button RecommendButton { get { return _recommendButton; }}
        public int DeckId { get; private set; }
        /// <summary>
        /// Read once in Show. After a save it decides whether the closing tutorial message follows.
        /// </summary>
        private bool _isTutorial;

        /// <summary>
        /// Called for the first deck and again by deck switching. Each call replaces the deck and
        /// every baseline, so in-memory edits to the previous deck are dropped.
        /// </summary>
        public void Show(ShowResponse response) {
            _viewDeck = response.ViewDeck;
            DeckId = _viewDeck.UserDeck.DeckId;
            _deckName.text = _viewDeck.UserDeck.Name;
            _orignalDeckTotalAt = _viewDeck.TotalOffensePower;
            _orignalDeckTotalDf = _viewDeck.TotalDefensePower;
            _orignalDeckTotalAtAndDf = _viewDeck.TotalTotalPower;
            _maxDeckId = response.MaxDeckId;
            _currentQuestDeckId = response.CurrentQuestDeckId;
            _beforeDeckCardIds = _viewDeck.ViewCards.Where(a => a != null).Select(a => a.Card.Id).ToArray();
            _isTutorial = SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial();
            Refresh();
        }

        /// <summary>
        /// Redraws everything from _viewDeck. Empty slots hold null and are skipped wherever an
        /// entry's Card is read.
        /// </summary>
        private void Refresh() {
            if (string.IsNullOrEmpty(_viewDeck.SynchronizeSkillName)) {
                _synchronizeSkillButton.SetActive(false);
                _synchronizeSkillName.text = "なし";
                _synchronizeCount.text = string.Empty;
            }
            else {
                _synchronizeSkillButton.SetActive(true);
                _synchronizeSkillName.text = _viewDeck.SynchronizeSkillName;
                _synchronizeCount.text = _viewDeck.SynchronizeCount.ToString() + "人発動中";
            }
            // When true, the deck may not be edited here. Only the slot callbacks, the recommend
            // button and the alert depend on this.
            var isCurrentQuestDeck = _currentQuestDeckId == _viewDeck.UserDeck.DeckId && _currentQuestDeckId != null;

            // Each slot index reads ViewCards directly, so ViewCards needs at least as many
            // entries as there are slots.
            for (var index = 0; index < _slots.Length; index++) {
                // A C# for loop shares one variable across iterations. Without this copy, every
                // slot callback would receive _slots.Length.
                var slot = index;
                // The slot is marked when its card's character is in the synchronize list returned
                // with the deck or by the leader's skill request.
                var synchronize = _viewDeck.ViewCards[index] != null && _viewDeck.SynchronizeCharacterIds.Contains(_viewDeck.ViewCards[index].Card.CharacterId);
                if (isCurrentQuestDeck) {
                    _slots[index].SetCard(_viewDeck.ViewCards[index], synchronize, null);
                } else {
                    _slots[index].SetCard(_viewDeck.ViewCards[index], synchronize, () => OnClickedSlotButton(slot));
                }
            }
            _totalAtText.text = _viewDeck.TotalOffensePower.ToString("N0");
            _totalDfText.text = _viewDeck.TotalDefensePower.ToString("N0");
            _totalAtAndDfText.text = _viewDeck.TotalTotalPower.ToString("N0");
            // Example: original offense 10,000 and current 10,500 give "+500" in the increased
            // color; an equal value gives empty text.
            SetTotalPowerDifference(ref _diffAtText, _viewDeck.TotalOffensePower - _orignalDeckTotalAt);
            SetTotalPowerDifference(ref _diffDfText, _viewDeck.TotalDefensePower - _orignalDeckTotalDf);
            SetTotalPowerDifference(ref _diffAtAndDfText, _viewDeck.TotalTotalPower - _orignalDeckTotalAtAndDf);
            if (_viewDeck.UserDeck.DeckId == SingletonInstance<UserService>.SharedInstance.User.FavoriteDeckId) {
                _favoliteMark.gameObject.SetActive(true);
                _noneFavoliteMark.gameObject.SetActive(false);
            }
            else {
                _favoliteMark.gameObject.SetActive(false);
                _noneFavoliteMark.gameObject.SetActive(true);
                // Listeners are removed before adding, so repeated Refresh calls do not stack
                // favorite requests on the button.
                _noneFavoliteMark.onClick.RemoveAllListeners();
                _noneFavoliteMark.onClick.AddListener(() => OnClickedFavoriteButton(_viewDeck.UserDeck.DeckId));
            }

            // Rebuilt on every redraw so IsDeckModified and the save button reflect the latest
            // slot change.
            _currentDeckCardIds = _viewDeck.ViewCards.Where(a => a != null).Select(a => a.Card.Id).ToArray();

            _recommendButton.interactable = !isCurrentQuestDeck;
            _saveDeckButton.interactable = IsDeckModified();
            _currentDeckAlert.SetActive(isCurrentQuestDeck);

            // Reactivates the view, which OnClickedSlotButton hid while the card list was open.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// On success, only the marks on screen change and the button loses its listener. No local
        /// deck or user data is updated here.
        /// </summary>
        private void OnClickedFavoriteButton(int deckId) {
            var request = new UpdateFavoriteRequest(deckId);
            AppSceneController.CommunicateServer<UpdateFavoriteResponse>(request, response => {
                _favoliteMark.gameObject.SetActive(true);
                _noneFavoliteMark.gameObject.SetActive(false);
                _noneFavoliteMark.onClick.RemoveAllListeners();
            });
        }

        /// <summary>
        /// Asks the server for the skill of the card in slot 0, stores its name and character ids,
        /// then redraws. In the tutorial, it starts the first scripted message and enables the save
        /// button regardless of IsDeckModified.
        /// </summary>
        private void RefreshWithSynchronizeSkill() {
            var leaderCardId = _viewDeck.ViewCards[0].Card.Id;
            var request = new GetSynchronizeSkillRequest(leaderCardId);
            AppSceneController.CommunicateServer<GetSynchronizeSkillResponse>(request, response => {
                _viewDeck.SynchronizeSkillName = response.SynchronizeSkillName;
                _viewDeck.SynchronizeCharacterIds = response.SynchronizeCharacterIds;
                Refresh();
                if (SingletonInstance<UserService>.SharedInstance.User.GameStatus.IsTutorial()) {
                    ShowTutorialMessage1();
                    _saveDeckButton.interactable = true;
                }
            });
        }

        /// <summary>
        /// Positive values get a plus sign; both signs use the current culture's group separators.
        /// Zero clears the text and resets it to white.
        /// </summary>
        private void SetTotalPowerDifference(ref Text diffText, int value) {
            if (value > 0) {
                diffText.text = "+" + value.ToString("N0");
                diffText.color = _increasedValueColor;
            }
            else if (value < 0) {
                diffText.text = value.ToString("N0");
                diffText.color = _decreasedValueColor;
            }
            else {
                diffText.text = string.Empty;
                diffText.color = Color.white;
            }
        }

        private void OnClickedSlotButton(int slot) {
            // Slot 0 holds the leader that defines the skill, so the list gets no synchronize ids
            // for it.
            var synchronizableCharacterIds = (slot == 0) ? new List<int>() : _viewDeck.SynchronizeCharacterIds;
            var request = new GetPartyCardsRequest(_currentDeckCardIds);
            AppSceneController.CommunicateServer<GetPartyCardsResponse>(request, response => {
                _cardListView.Show(
                    _currentDeckCardIds,
                    synchronizableCharacterIds,
                    response.ViewCards,
                    response.AdvantageYearType,
                    response.AdvantageCardAbilityNames,
                    response.AdvantageWillChangeTime,
                    card => SelectCardCallback(card, slot),
                    ModifyCard);
                // The deck view hides once the list is shown. Refresh after a selection shows it
                // again.
                gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Fetches the chosen card's battle view and puts it into the slot. If the card is already
        /// in the deck, the two slots swap their cards.
        /// </summary>
        private void SelectCardCallback(ViewCardAdvantage viewCard, int slot) {
            var request = new GetViewCardBattleRequest(viewCard.UserCard.CardId);
            AppSceneController.CommunicateServer<GetViewCardBattleResponse>(request, response => {
                _cardListView.gameObject.SetActive(false);
                // Pads with nulls so writing at the slot index cannot go past the list's end.
                while(_viewDeck.ViewCards.Count <= slot) {
                    _viewDeck.ViewCards.Add(null);
                }
                var deckCardIndex = _viewDeck.ViewCards.FindIndex(deckViewCard => deckViewCard != null && response.ViewCard.UserCard.CardId == deckViewCard.Card.Id);
                // Example: deck [A, B, C], B chosen for slot 0: index 1 receives A and slot 0
                // receives B, giving [B, A, C].
                if (deckCardIndex >= 0) {
                    _viewDeck.ViewCards[deckCardIndex] = _viewDeck.ViewCards[slot];
                    _viewDeck.ViewCards[slot] = response.ViewCard;
                }
                else {
                    _viewDeck.ViewCards[slot] = response.ViewCard;
                }
                // The leader changed either by filling slot 0 or by moving the old leader out of
                // it, so the skill must be refetched.
                if (slot == 0 || deckCardIndex == 0) {
                    RefreshWithSynchronizeSkill();
                }
                else {
                    Refresh();
                }
            });
        }

        /// <summary>
        /// Callback from the card list and the card view. It replaces the deck entry whose card id
        /// matches the edited card and does nothing if that card is not in the deck.
        /// </summary>
        private void ModifyCard(ViewAlbum modifiedAlbum) {
            var deckCardIndex = _viewDeck.ViewCards.FindIndex(a => a != null && a.Card.Id == modifiedAlbum.ViewCardMaster.Card.Id);
            if (deckCardIndex >= 0) {
                _viewDeck.ViewCards[deckCardIndex] = modifiedAlbum.ViewCard;
                Refresh();
            }
        }

        /// <summary>
        /// Does nothing for slots past the list's end or empty ones. ModifyCard is passed so edits
        /// made in the card view show here.
        /// </summary>
        public void OnLongPressSlotButton(int slot) {
            if (_viewDeck.ViewCards.Count > slot && _viewDeck.ViewCards[slot] != null) {
                var parameter = CardViewSceneController.GenerateParameter(_viewDeck.ViewCards[slot].Card.Id, ModifyCard);
                AppApplication.AddSubController<CardViewSceneController>(parameter);
            }

        }

        /// <summary>
        /// The recommended cards replace the whole deck. The skill is refetched because the leader
        /// may have changed.
        /// </summary>
        public void OnClickedRecommendDeckButton() {
            _recommendDeckView.Show(cards => {
                _viewDeck.ViewCards = cards;
                RefreshWithSynchronizeSkill();
            });
        }

        public void OnClickedSaveDeckButton() {
            // Clears tutorial overlays such as the finger pointing at this button before the save
            // dialog appears.
            _tutorialRoot.DestroyAll();
            SaveDeck(() => {
                // Normally false after a save, because SaveDeck moves the baseline to the current
                // cards.
                _saveDeckButton.interactable = IsDeckModified();
                if (_isTutorial) {
                    ShowTutorialMessage2();
                }
            });
        }

        public void OnClickedDeckListButton() {
            _deckListView.Show((deckId, deckName) => {
                // The renamed deck may not be the one on screen; only a rename of the shown deck
                // changes the title.
                if (DeckId == deckId) {
                    _deckName.text = deckName;
                }
            });
        }

        public void OnClickedSynchronizeSkillButton() {
            var leaderCard = _viewDeck.ViewCards[0];
            var request = new GetSynchronizeSkillRequest(leaderCard.Card.Id);
            AppSceneController.CommunicateServer<GetSynchronizeSkillResponse>(request, response => {
                _synchronizeSkillView.Show(leaderCard, response);
            });
        }

        /// <summary>
        /// Unsaved edits trigger a save prompt first, because Show would replace them with the next
        /// deck.
        /// </summary>
        public void OnClickedChangeDeckLeftButton() {
            if (IsDeckModified()) {
                ShowSaveDeckConfirmDialog(ChangeDeckLeft);
            } else {
                ChangeDeckLeft();
            }
        }

        public void OnClickedChangeDeckRightButton() {
            if (IsDeckModified()) {
                ShowSaveDeckConfirmDialog(ChangeDeckRight);
            } else {
                ChangeDeckRight();
            }
        }

        private void ChangeDeckLeft() {
            CommonAudioPlayer.PlaySEAsync(_buttonSE);
            // Wraps around: with _maxDeckId 5, deck 1 goes to 5, and ChangeDeckRight takes 5 to 1.
            DeckId--;
            if (DeckId < 1) {
                DeckId = _maxDeckId;
            }
            var request = new ShowRequest(DeckId);
            AppSceneController.CommunicateServer<ShowResponse>(request, Show);
        }

        private void ChangeDeckRight() {
            CommonAudioPlayer.PlaySEAsync(_buttonSE);
            DeckId++;
            if (DeckId > _maxDeckId) {
                DeckId = 1;
            }
            var request = new ShowRequest(DeckId);
            AppSceneController.CommunicateServer<ShowResponse>(request, Show);
        }

        /// <summary>
        /// Compares the ordered non-null card ids of the current deck with the loaded or last saved
        /// ones.
        /// </summary>
        public bool IsDeckModified() {
            return !_currentDeckCardIds.SequenceEqual(_beforeDeckCardIds);
        }

        /// <summary>
        /// Yes saves, then runs callback after the confirmation dialog. No runs callback at once
        /// without saving.
        /// </summary>
        public void ShowSaveDeckConfirmDialog(System.Action callback) {
            var size = ModalDialog.SizeType.S;
            ModalDialog.ShowYesNo("デッキが保存されていません", "変更を保存しますか？", submitted => {
                if (submitted) {
                    SaveDeck(callback);
                } else {
                    callback();
                }
            }, size);
        }

        private void SaveDeck(Action onSavedDeck) {
            // Empty slots stay as null entries, so slot positions are kept. For example, [A,
            // empty, C] is sent as [A's id, null, C's id].
            var cardIds = _viewDeck.ViewCards.Select(a => a == null ? (int?)null : a.Card.Id).ToArray();
            var request = new UpdateDeckCardsRequest(DeckId, cardIds);
            AppSceneController.CommunicateServer<UpdateDeckCardsResponse>(request, response => {
                // Baseline moves to the saved cards only after the server responds. A failed save
                // leaves the deck counted as modified.
                _beforeDeckCardIds = _viewDeck.ViewCards.Where(a => a != null).Select(a => a.Card.Id).ToArray();
                ModalDialog.ShowOK("確認", "デッキの内容を変更しました", onSavedDeck, ModalDialog.SizeType.S);
            });
        }

        /// <summary>
        /// Tutorial step after the recommended deck loads: one message, then a second, then a
        /// finger and a tutorial button on the save button.
        /// </summary>
        private void ShowTutorialMessage1() {
            var callback = new System.Action(() => {
                _tutorialRoot.DisplayTutorialFinger(_saveDeckButton.gameObject, TutorialFingerType.DOWN, new Vector3(0, 50, 0));
                _tutorialRoot.CreateTutorialButton(_saveDeckButton);
            });
            var continueCallback = new System.Action(() => {
                _tutorialRoot.DisplayTutorialMessage(gameObject, new StringBuilder().AppendLine("もちろん、自分でも自由に編成できるよ。").Append("慣れてきたら、そっちも試してみてね").ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.DEFAULT, callback);
            });
            _tutorialRoot.DestroyAll();
            _tutorialRoot.DisplayTutorialMessage(gameObject, "うん、一番体力がおおいデッキになったね♪", TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.JOY, continueCallback);
        }

        /// <summary>
        /// Final tutorial step after saving: reports the tutorial as finished, then shows a closing
        /// message whose callback hands over to _deckController.SwitchNextController.
        /// </summary>
        private void ShowTutorialMessage2() {
            var callback = new System.Action(() => {
                SingletonGameObject<AppFoxPlugin>.SharedInstance.SendTutorialFinish();
                _tutorialRoot.DisplayTutorialMessage(gameObject, "楽しい思い出を、いっぱい作ってね♪", TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.JOY, _deckController.SwitchNextController, true);
            });
            _tutorialRoot.DisplayTutorialMessage(gameObject, new StringBuilder().AppendLine("これで、わたしからのアドバイスはおしまい！").Append("ここからは君が自由に学院生活を楽しむ番だよ").ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.VERY_JOY, callback, true);
        }
    }
}
