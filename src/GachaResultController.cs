/*
 * Shows the outcome of a gacha draw and lets the player draw again from the same screen.
 * GenerateParameter packs the drawn card ids, the gacha, the bonus contents and the card changes.
 * onWillAppear unpacks them, sets up the ticket or point counter and the re-draw buttons, and
 * hands the cards to the result panel. Once the scene appears, a coroutine keeps a full-screen
 * loading view up until the panel's images have loaded. It then chains the card-change animation,
 * the unlocked-story view and the bonus view, and starts the tutorial messages. A re-draw goes
 * through a yes/no dialog and a server request, then switches to GachaAnimationController.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GameKit;
using Lorderix.API.Gachas;
using Lorderix.Cards;
using Lorderix.Gachas;
using Lorderix.Structures;
using Lorderix.Tutorials;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public class GachaResultController : AppSceneController
    {
        [SerializeField] private TutorialRoot _tutorialRoot = null;
        [SerializeField] private Transform _gachaFooter = null;
        [SerializeField] private ExecuteGachaByTicketOrCostButton _singleExecuteButton = null;
        [SerializeField] private ExecuteGachaByTicketOrCostButton _multiExecuteButton = null;
        [SerializeField] private Button _gachaTopButton = null;
        [SerializeField] private CardResultPanel _cardResultPanel = null;
        [SerializeField] private GachaBonusResultView _bonusResultView = null;
        [SerializeField] private Button _headerBack = null;
        [SerializeField] private Button _healButton = null;
        [SerializeField] private Button _menuButton = null;
        [SerializeField] private Button _tutorialCardButton = null;
        [SerializeField] private Image _amountFrameImage = null;
        [SerializeField] private Image _ptImage = null;
        [SerializeField] private Image _ticketImage = null;
        [SerializeField] private Text _ticketOrPtAmountText = null;

        // ガチャ押した時のモデル更新変数
        private UserModification _userModification = null;

        /// <summary>
        /// Never null after onWillAppear, because a missing list is replaced by an empty one.
        /// </summary>
        private List<Structures.ViewContent> _additionalContents = null;
        private ViewGacha _gacha = null;
        /// <summary>
        /// Frame number of the last accepted execute click, used to drop a second click in the same
        /// frame.
        /// </summary>
        private int _lastClickedExecuteButtonFrameCount = 0;

        public static string SceneName { get { return "GachaResult"; } }
        protected override BgmType BGM { get { return BgmType.MyPage2; } }

        /// <summary>
        /// The keys written here must match those read in onWillAppear. userCardModificationResult
        /// may be null, and WaitLoadedImageAsset checks for that before starting the animation
        /// chain.
        /// </summary>
        public static ControllerParameter GenerateParameter(int[] cardIds, int[] newCardIds, int[] albumCardIds, bool[] specialCards, int[] limitBrokenCounts, Structures.ViewGacha gacha, List<Structures.ViewContent> additionalContents, UserModification userCardModificationResult) {
            var p = new ControllerParameter();
            p["card_ids"] = cardIds;
            p["new_card_ids"] = newCardIds;
            p["album_card_ids"] = albumCardIds;
            p["special_cards"] = specialCards;
            p["limit_broken_counts"] = limitBrokenCounts;
            p["gacha"] = gacha;
            p["additional_contents"] = additionalContents;
            p["user_modification"] = userCardModificationResult;
            return p;
        }

        protected override void onWillAppear(ControllerParameter controllerParameter, System.Action<IControllerTransitionStatus> completion)
        {
            var cardIds = controllerParameter.GetList<int>("card_ids");
            var newCardIds = controllerParameter.GetList<int>("new_card_ids");
            // The album ids are the only list read with TryGetList. The other lists are read with
            // GetList.
            var albumCardIds = controllerParameter.TryGetList<int>("album_card_ids");
            var specialCards = controllerParameter.GetList<bool>("special_cards");
            var limitBrokenCounts = controllerParameter.GetList<int>("limit_broken_counts");
            _gacha = controllerParameter.GetValue<Structures.ViewGacha>("gacha");
            // The null fallback lets ShowBonusResultView call Any() without a null check.
            _additionalContents = controllerParameter.GetList<Structures.ViewContent>("additional_contents") ?? new List<ViewContent>();
            _userModification = controllerParameter.GetValue<UserModification>("user_modification");
            // A ticket gacha takes precedence over the cost type and shows the ticket count, so
            // TicketAmount 3 becomes "3枚". A point-cost gacha shows the user's current GachaPt
            // with "pt". Any other cost type hides the whole amount frame.
            if (_gacha.ByTicket) {
                _amountFrameImage.gameObject.SetActive(true);
                _ptImage.gameObject.SetActive(false);
                _ticketImage.gameObject.SetActive(true);
                _ticketOrPtAmountText.text = _gacha.TicketAmount.ToString() + "枚";
            }
            else if (_gacha.Gacha.CostType == GachaCostType.Point) {
                _amountFrameImage.gameObject.SetActive(true);
                _ptImage.gameObject.SetActive(true);
                _ticketImage.gameObject.SetActive(false);
                _ticketOrPtAmountText.text = UserService.SharedInstance.User.GachaPt.ToString() + "pt";
            }
            else {
                _amountFrameImage.gameObject.SetActive(false);
            }
            // Both buttons are hidden for a disabled gacha and only get a callback when enabled.
            // They share one handler, which receives the chosen executeCount.
            _singleExecuteButton.gameObject.SetActive(_gacha.Enabled);
            _multiExecuteButton.gameObject.SetActive(_gacha.Enabled);
            if (_gacha.Enabled) {
                _singleExecuteButton.ShowSingleButton(_gacha, OnClickedExecuteButton);
                _multiExecuteButton.ShowMultiButton(_gacha, OnClickedExecuteButton);
            }
            // The panel starts loading card images here, and WaitLoadedImageAsset waits on
            // LoadedImageAssets afterwards.
            _cardResultPanel.Show(cardIds, newCardIds, albumCardIds, specialCards, limitBrokenCounts);
            if (completion != null) {
                completion(ControllerTransitionStatus.Completed);
            }
        }

        protected override void onAppear()
        {
            StartCoroutine(WaitLoadedImageAsset());
        }

        /// <summary>
        /// Polls the panel once per frame while the loading view blocks input, so nothing runs on
        /// half-loaded images.
        /// </summary>
        IEnumerator WaitLoadedImageAsset()
        {
            SingletonInstance<Loading>.SharedInstance.Show(Loading.LoadingViewType.FullScreen);
            while (!_cardResultPanel.LoadedImageAssets) {
                yield return null;
            }
            SingletonInstance<Loading>.SharedInstance.Hide();
            // The bonus view is reached only through this chain: card-change animation, then the
            // unlocked-story sub-controller, then ShowBonusResultView from its callback. With no
            // card diffs, none of the three is shown.
            if (_userModification != null && _userModification.CardDiffs.Any()) {

                System.Action complete = () =>
                {
                    var param = UnlockedStoryController.GenerateParameter(_userModification.UnlockedStories, null, () =>
                    {
                        ShowBonusResultView(_additionalContents);
                    });
                    AppApplication.AddSubController<UnlockedStoryController>(param);
                };
                var parameter = CardModificationAnimationSubController.GenerateParameter(_userModification, complete);
                AppApplication.AddSubController<CardModificationAnimationSubController>(parameter, null, Loading.LoadingViewType.FullScreen);

            }
            // Runs right after the sub-controller is added and does not wait for the animation
            // chain to finish.
            ShowTutorial();
        }

        /// <summary>
        /// An empty list shows nothing. A null list is impossible because onWillAppear substitutes
        /// an empty one.
        /// </summary>
        private void ShowBonusResultView(List<Structures.ViewContent> contents) {
            if (!contents.Any()) {
                return;
            }
            _bonusResultView.Show(contents);
        }

        private void OnClickedExecuteButton(Structures.ViewGacha viewGacha, int executeCount)
        {
            // Two clicks in the same frame, for example on both buttons, open only one confirm
            // dialog. Since the field starts at 0, a click on frame 0 is also ignored.
            if (_lastClickedExecuteButtonFrameCount == Time.frameCount) {
                return;
            }
            _lastClickedExecuteButtonFrameCount = Time.frameCount;
            var gachaId = viewGacha.Gacha.Id;
            // The confirmation text is chosen by draw count from the gacha's own map, so each
            // count needs an entry there.
            var confirmText = viewGacha.ExecuteCountConfirmMap[executeCount];
            ModalDialog.ShowYesNo("確認", confirmText, (submitted) =>
            {
                // Declining sends no request and leaves the screen as it is.
                if(!submitted){ return; }
                var req = new ExecuteRequest(gachaId, executeCount, viewGacha.ByTicket);
                CommunicateServer<ExecuteResponse>(req, response =>
                {
                    // The response already carries the parameter for the animation scene, so this
                    // controller does no result handling of its own.
                    AppApplication.SwitchController<GachaAnimationController>(response.GachaAnimationControllerParameter);
                });
            }, ModalDialog.SizeType.S);
        }

        public void OnClickedSwitchGachaTop()
        {
            // A null _gacha leads to GachaController with a null parameter instead of reopening a
            // specific gacha.
            ControllerParameter param = (_gacha != null) ? GachaController.GenerateParameter(_gacha.Gacha.Id) : null;
            AppApplication.SwitchController<GachaController>(param);
        }

        public override void OnClickedBackButton()
        {
            // Back is ignored while the user is in the tutorial, so the tutorial finger sequence
            // cannot be skipped.
            if (GameKit.SingletonInstance<Lorderix.UserService>.SharedInstance.User.GameStatus.IsTutorial()) { return; }
            OnClickedSwitchGachaTop();
        }

        /// <summary>
        /// Shows the tutorial messages in the order they run: message 1, then callback1, then
        /// showPtMessage, then callback2 pointing at the menu button, then callback3 pointing at
        /// the card button, which switches to CardMenuController. The lambdas are declared in
        /// reverse because each one captures the next.
        /// </summary>
        void ShowTutorial() {
            var tutorialMessageWrite2 = new StringBuilder();
            tutorialMessageWrite2.Append("それじゃあ次は<color=#fe4e46>育成pt</color>の使いかたを説明するね");
            tutorialMessageWrite2.AppendLine();
            tutorialMessageWrite2.Append("まず<color=#fe4e46>メニュー</color>を開いて、<color=#fe4e46>カード</color>を押してみて");
            System.Action callback3 = () =>
            {
                _tutorialCardButton.gameObject.SetActive(true);
                // Clears the earlier tutorial elements before pointing at the card button, so only
                // one finger shows.
                _tutorialRoot.DestroyAll();
                _tutorialRoot.DisplayTutorialFinger(_tutorialCardButton.gameObject, TutorialFingerType.DOWN, new Vector3(0, 43, 0));
                _tutorialCardButton.onClick.AddListener(() =>
                {
                    AppApplication.SwitchController<CardMenuController>();
                });
                _tutorialRoot.CreateTutorialButton(_tutorialCardButton, true);
            };

            System.Action callback2 = () =>
            {
                _tutorialRoot.DisplayTutorialFinger(_menuButton.gameObject, TutorialFingerType.UP, new Vector3(0, -50, 0));
                // The listener is added to the real menu button, so the next tutorial step starts
                // only when the menu is actually opened.
                _menuButton.onClick.AddListener(() =>
                {
                    callback3.Invoke();
                });
                _tutorialRoot.CreateTutorialButton(_menuButton, true);
            };

            System.Action showPtMessage = () =>
            {
                _tutorialRoot.DisplayTutorialMessage(_cardResultPanel.gameObject, tutorialMessageWrite2.ToString(), TutorialMessagePositionType.CENTER,
                                                     TutorialMessageCharacterExpressionType.JOY, callback2, false);
            };

            System.Action callback1 = () =>
            {
                var tutorialMessageWrite = new StringBuilder();
                tutorialMessageWrite.Append("あと、カードによっては取得すると");
                tutorialMessageWrite.AppendLine();
                tutorialMessageWrite.Append("<color=#fe4e46>ストーリー</color>が解放されるんだ♪");
                _tutorialRoot.DisplayTutorialMessage(_cardResultPanel.gameObject, tutorialMessageWrite.ToString(), TutorialMessagePositionType.CENTER,
                                         TutorialMessageCharacterExpressionType.JOY, showPtMessage, false);
            };

            var tutorialMessageWrite1 = new StringBuilder();
            tutorialMessageWrite1.Append("同じカードが出たら<color=#fe4e46>自動合成</color>が行われるよ");
            tutorialMessageWrite1.AppendLine();
            tutorialMessageWrite1.Append("<color=#fe4e46>自動合成</color>されたカードは<color=#fe4e46>最大レベル</color>が上がるんだ");
            _tutorialRoot.DisplayTutorialMessage(_cardResultPanel.gameObject, tutorialMessageWrite1.ToString(), TutorialMessagePositionType.CENTER,
                                                 TutorialMessageCharacterExpressionType.DEFAULT, callback1, false);
        }
    }
}
