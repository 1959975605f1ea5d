/*
 * Fills a card detail panel from a card-properties response and wires its buttons. The description
 * button fetches voices from the server before opening the description view. The room button
 * switches to the character's room, and the training button opens the training view with the data
 * Show stored. When training reports a change, Show rebuilds the panel with the same outer
 * callback, and that callback receives the new album. A chain of tutorial messages then runs and
 * ends by opening a rule view that returns to the my-page controller.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Lorderix.API;
using Lorderix.Live2d;
using Lorderix.Mypages;
using Lorderix.API.Cards;
using Lorderix.Structures;
using Lorderix.Tutorials;
using Lorderix.CardViews;

namespace Lorderix.CardViews
{
    public class CardView : MonoBehaviour
    {
        [SerializeField] private TutorialRoot _tutorialRoot;

        [SerializeField] private AsyncTextureLoader _image;
        [SerializeField] private Text _name;
        [SerializeField] private Text _level;
        [SerializeField] private Text _maxLevel;
        [SerializeField] private Text _limitBrokenCount;
        [SerializeField] private Text _exp;
        [SerializeField] private Slider _expSlider;
        [SerializeField] private Text _at;
        [SerializeField] private Text _df;
        [SerializeField] private Text _atAndDf;
        [SerializeField] private Text _growthState;
        [SerializeField] private Text _skillName;
        [SerializeField] private Text _skillDescription;
        [SerializeField] private Text _synchronizeSkill;
        [SerializeField] private Text _year;
        [SerializeField] private Text _abilities1;
        [SerializeField] private Text _abilities2;
        [SerializeField] private Button _buttonCharacterRoom;
        [SerializeField] private Button _trainingButton;
        [SerializeField] private CardDescriptionView _cardDescriptionView;
        [SerializeField] private CardTrainingView _cardTrainingView;
        [SerializeField] private GameObject _tutorialRuleViewPrefab;

        private ViewAlbum _viewAlbum;
        /// <summary>
        /// Read from the shared user service at each Show, not from the response, and handed to the
        /// training view as it was at that moment.
        /// </summary>
        private int _userCardExpPt;
        /// <summary>
        /// Level to required exp, taken from the response and passed unchanged to the training
        /// view; nothing here reads it.
        /// </summary>
        private Dictionary<int, int> _levelRequiredExpMap;

        /// <summary>
        /// Kept so a rebuild after training can call Show again with the callback the caller first
        /// passed in.
        /// </summary>
        private Action<ViewAlbum> _onModifiedCallback;

        public Button TrainingButton { get { return _trainingButton; } }

        public void Show(GetCardPropertiesResponse response, Action<ViewAlbum> onModifiedCallback)
        {
            _onModifiedCallback = onModifiedCallback;
            _viewAlbum = response.ViewAlbum;
            _image.RequestedAsset = _viewAlbum.HalfsizeFrameImageAsset;

            // 育成パラメータ
            {
                _userCardExpPt = UserService.SharedInstance.User.CardExpPt;
                _levelRequiredExpMap = response.LevelRequiredExpMap;

                _level.text = _viewAlbum.ViewCard.UserCard.Level.ToString();
                _maxLevel.text = "/" + _viewAlbum.ViewCard.UserCard.CurrentMaxLevel.ToString();
                // At max level the exp text is a fixed label and the slider is pinned to its
                // maximum. Otherwise the slider shows current exp over the next-level requirement,
                // so 30 of 120 gives the text 30/120 and the value 0.25.
                if (response.IsMaxLevel)
                {
                    _exp.text = "MAX";
                    _expSlider.value = _expSlider.maxValue;
                }
                else
                {
                    _exp.text = _viewAlbum.ViewCard.UserCard.Exp.ToString() + "/" + response.RequiredExpToNextLevel;
                    _expSlider.value = (float)_viewAlbum.ViewCard.UserCard.Exp / (float)response.RequiredExpToNextLevel;
                }

                // N0 formats with group separators and no decimals, so 12345 becomes 12,345 under
                // a culture that uses commas.
                _at.text = _viewAlbum.ViewCard.BaseOffensePower.ToString("N0");
                _df.text = _viewAlbum.ViewCard.BaseDefensePower.ToString("N0");
                _atAndDf.text = _viewAlbum.ViewCard.BaseTotalPower.ToString("N0");
                _growthState.text = "Lv " + response.UsageRank + "/" + response.MaxUsageRank;
                // Growth reads like Lv 2/5 (40/100) while ranks remain, or Lv 5/5 (MAX) once the
                // rank equals the maximum.
                if (response.UsageRank == response.MaxUsageRank)
                {
                    _growthState.text += " (MAX)";
                }
                else
                {
                    _growthState.text += " (" + response.UsagePtInCurrentRank + "/" + response.RequiredUsagePtToNextRank + ")";
                }
            }

            // HALF-UP
            {
                _name.text = _viewAlbum.ViewCardMaster.Card.Name;
                // The character name is appended in parentheses only when the card name does not
                // already contain it.
                if (!_viewAlbum.ViewCardMaster.Card.Name.Contains(_viewAlbum.Character.Name))
                {
                    _name.text += "(" + _viewAlbum.Character.Name + ")";
                }

                // D2 pads to two digits, so a count of 3 shows as 03.
                _limitBrokenCount.text = response.ViewAlbum.ViewCard.LimitBrokenCount.ToString("D2");

                _skillName.text = _viewAlbum.ViewCardMaster.Card.SkillName;
                _skillDescription.text = response.Skill.Description;

                // A missing synchronize skill shows a fixed placeholder label instead of a name.
                _synchronizeSkill.text = response.SynchronizeSkill != null ? response.SynchronizeSkill.Name : "なし";
                _year.text = _viewAlbum.ViewCardMaster.Card.YearType.ToLabel();

                // The first three ability names go on the first line and every remaining name on
                // the second, each joined by spaces; with three or fewer abilities the second line
                // is empty.
                _abilities1.text = string.Join(" ", response.Abilities.Take(3).Select(a => a.Name).ToArray());
                _abilities2.text = string.Join(" ", response.Abilities.Skip(3).Select(a => a.Name).ToArray());
            }

            gameObject.SetActive(true);
        }

        public void OnClickedDescriptionButton()
        {
            var request = new GetVoicesRequest(_viewAlbum.ViewCardMaster.Card.Id);
            // The description view opens only after the voice list comes back, because it needs
            // that response as well as the album.
            AppSceneController.CommunicateServer(request, (GetVoicesResponse response) =>
                {
                    _cardDescriptionView.Show(_viewAlbum, response);
                    _cardDescriptionView.gameObject.SetActive(true);
                }
            );
        }

        public void OnClickedRoomButton()
        {
            var parameter = MypageController.GenerateParameter(MypageController.ViewType.CharacterRoom, _viewAlbum.ViewCardMaster.Card.CharacterId);
            AppApplication.SwitchController<MypageController>(parameter);
        }

        public void OnClickedLookExpandImageButton()
        {
            Debug.Log("OnClickedLookExpandImageButton clicked");
        }

        public void OnClickedOpenCardTrainingViewButton()
        {
            _cardTrainingView.Show(
                _viewAlbum,
                _userCardExpPt,
                _levelRequiredExpMap,
                (GetCardPropertiesResponse modifiedCallback) =>
            {
                Show(modifiedCallback, _onModifiedCallback);
                if (_onModifiedCallback != null) { _onModifiedCallback(modifiedCallback.ViewAlbum); }

                ShowTutorial();
            });
        }

        private void ShowTutorial()
        {
            // Clears whatever the tutorial root currently shows before the chain begins.
            _tutorialRoot.DestroyAll();

            // The steps are declared last to first so each can pass the next step as its
            // completion callback; calling callback0 runs messages 0, 1, 2 and 3 in order, then
            // callback4.
            var callback4 = new Action(() =>
            {
                // The rule view is created beside this panel under the same parent. Finishing it
                // switches to the my-page controller with default parameters.
                var instance = Instantiate(_tutorialRuleViewPrefab);
                instance.transform.SetParent(transform.parent, false);
                instance.GetComponent<Lorderix.Tutorials.RuleView>().Show(Tutorial.Type.Main, 4,
                () =>
                {
                    AppApplication.SwitchController<MypageController>(new GameKit.ControllerParameter());
                });
            });

            var callback3 = new Action(() =>
            {
                var message = new StringBuilder();
                message.Append("ちなみに、<color=#fe4e46>育成pt</color>は<color=#fe4e46>ガチャからカード</color>を");
                message.AppendLine();
                message.Append("手に入れたときにもらえるよ");

                _tutorialRoot.DisplayTutorialMessage(
                    gameObject,
                    message.ToString(),
                    TutorialMessagePositionType.CENTER,
                    TutorialMessageCharacterExpressionType.DEFAULT,
                    callback4);
            });

            var callback2 = new Action(() =>
            {
                _tutorialRoot.DisplayTutorialMessage(
                    gameObject,
                    "これでわたしからの説明はおしまいだよ☆",
                    TutorialMessagePositionType.CENTER,
                    TutorialMessageCharacterExpressionType.VERY_JOY,
                    callback3);
            });

            var callback1 = new Action(() =>
            {
                var message = new StringBuilder();
                message.Append("<color=#fe4e46>才能開花</color>すると能力が大きく上がって、");
                message.AppendLine();
                message.Append("イラストも変化するからお楽しみに♪");

                _tutorialRoot.DisplayTutorialMessage(
                    gameObject,
                    message.ToString(),
                    TutorialMessagePositionType.CENTER,
                    TutorialMessageCharacterExpressionType.JOY,
                    callback2);
            });

            var callback0 = new Action(() =>
            {
                var message = new StringBuilder();
                message.Append("カードはレベルMAXになると");
                message.AppendLine();
                message.Append("<color=#fe4e46>才能開花</color>するよ");

                _tutorialRoot.DisplayTutorialMessage(
                    gameObject,
                    message.ToString(),
                    TutorialMessagePositionType.CENTER,
                    TutorialMessageCharacterExpressionType.DEFAULT,
                    callback1);
            });

            // Only the first step is called directly; each later step is the callback given to the
            // message before it.
            callback0();
        }
    }
}
