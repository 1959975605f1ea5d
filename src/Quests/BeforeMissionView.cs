/*
 * Shows the screen that comes before a quest mission and reports whether the player accepts or
 * refuses it. Show fills every label, gauge and icon from the session and BeforeMission structure,
 * hands the deck to DeckWindow, and starts a tutorial chain picked by mission type.
 * StartApperAnimation slides the two character panels in. The BP toggles pick a cost that
 * CurrentBpCost reads back for both DeckWindow's power preview and the execute request. The
 * callback passed to Show is kept in Callback and called once, with the server response, when the
 * execute or refuse round-trip finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Text;
using GameKit;
using Lorderix.API.Quests;
using Lorderix.Quests.BeforeMissionViews;
using Lorderix.Structures.Quests;
using Lorderix.Tutorials;

namespace Lorderix.Quests
{
    /// <summary>
    /// 依頼開始前
    /// </summary>
    public class BeforeMissionView : MonoBehaviour
    {
        #region members

        #region fields

        [SerializeField] Text _characterName;
        [SerializeField] Button _refuseButton;
        [SerializeField] ToggleGroup _bpToggleGroup;
        [SerializeField] Text _hpLabel;
        [SerializeField] Text _maxHpLabel;

        [SerializeField] AsyncTextureLoader _characterImage;
        [SerializeField] DeckWindow _deckview;
        [SerializeField] Header _header;

        [SerializeField] Slider _hpGaugeSlider;

        [SerializeField] Image _missionCaption;
        [SerializeField] Text _missionMesssage;
        [SerializeField] Sprite _randomMissionCaption;
        [SerializeField] Sprite _lastMissionCaption;

        /// <summary>
        /// 難易度
        /// </summary>
        [SerializeField] GameObject _difficulty;
        [SerializeField] Image _difficultyIcon;
        [SerializeField] Sprite _easyIconSprite;
        [SerializeField] Sprite _noramalIconSprite;
        [SerializeField] Sprite _hardIconSprite;

        [SerializeField] Image _deckTypeIcon;
        [SerializeField] Sprite _offenseSprite;
        [SerializeField] Sprite _defenseSprite;
        [SerializeField] Sprite _totalSprite;

        [SerializeField] AsyncTextureLoader _background;

        [SerializeField] Text _guts;
        [SerializeField] Image _gutsTrendIcon;
        [SerializeField] Sprite _gutsTrendUpIcon;
        [SerializeField] Sprite _gutsTrendDownIcon;

        [SerializeField] Button _executeButton;
        [SerializeField] GameObject _bpList;

        [SerializeField] GameObject _characterView;
        [SerializeField] GameObject _characterStateView;
        [SerializeField] TutorialRoot _tutorialRoot;

        /// <summary>
        /// Resting X positions of the two panels, read in Start; the appear animation computes its
        /// offsets from them and ends with the panels back at them.
        /// </summary>
        float _characterViewDefaultX;
        float _characterStateViewDefaultX;
        #endregion

        #region properties

        /// <summary>
        /// Set by Show and used by the execute or refuse handler, which clears it before calling
        /// it, so a callback that calls Show again keeps its new value.
        /// </summary>
        Action<UpdateSessionResponse> Callback { get; set; }

        #endregion

        #endregion

        #region interface

        #region unity lifecycle

        public void Start()
        {
            // Must run before StartApperAnimation; until then both defaults are zero and the
            // animation would aim at 20 units either side of X = 0.
            _characterViewDefaultX = _characterView.transform.localPosition.x;
            _characterStateViewDefaultX = _characterStateView.transform.localPosition.x;
        }

        #endregion

        #region public methods

        public void Show(UserQuestSession session, Structures.Quests.BeforeMission structure, GameKit.Asset talkImageAsset, Action<UpdateSessionResponse> callback)
        {
            // Activated first so the view and its children, including DeckWindow, are live before
            // they are filled.
            gameObject.SetActive(true);
            Callback = callback;
            _background.RequestedAsset = structure.Mission.BackgroundImage;
            _characterImage.RequestedAsset = talkImageAsset;
            _characterName.text = structure.Mission.Mission.Name;
            _hpLabel.text = structure.Mission.PreviousRemainingHP.ToString();
            _maxHpLabel.text = "/" + structure.Mission.Mission.Hp.ToString();
            // Gauge fill is remaining over maximum as floats: 30 remaining of 120 gives 0.25,
            // where integer division would give 0.
            _hpGaugeSlider.value = (float)structure.Mission.PreviousRemainingHP / (float)structure.Mission.Mission.Hp;

            // The refuse button is shown only when the structure allows refusing.
            _refuseButton.gameObject.SetActive(structure.Refusable);

            // DeckWindow must receive the structure here, before the SetBp call at the end of
            // Show, since SetBp does nothing while it has no structure.
            _deckview.Set(session, structure);
            // Stamina is shown as its unsigned distance from 50, with the color and arrow carrying
            // the sign: stamina 70 shows "20%" in green with the up icon, 30 shows "20%" in red
            // with the down icon, and exactly 50 shows "0%" with no arrow.
            var proc = session.Stamina - 50f;
            _guts.text = Mathf.Abs(proc).ToString() + "%";
            if (proc == 0)
            {
                _guts.color = new Color32(85, 65, 63, 255);
                _gutsTrendIcon.gameObject.SetActive(false);
            }
            else
            {
                _gutsTrendIcon.gameObject.SetActive(true);
                if (proc > 0)
                {
                    _guts.color = new Color32(63, 191, 0, 255);
                    _gutsTrendIcon.sprite = _gutsTrendUpIcon;
                }
                else
                {
                    _guts.color = new Color32(254, 86, 79, 255);
                    _gutsTrendIcon.sprite = _gutsTrendDownIcon;
                }
            }
            _header.ShowForMission();

            CommonAudioPlayer.PlayBGMAsync(BgmType.MissionBefore, 1.0f);

            // Last missions get their own caption and tutorial, and every other type gets the
            // random-mission caption and tutorial, so each Show starts exactly one tutorial chain.
            if (structure.Mission.Mission.Type == QuestMissionType.Last)
            {
                _missionCaption.sprite = _lastMissionCaption;
                LastMissionTutorial();
            }
            else
            {
                _missionCaption.sprite = _randomMissionCaption;
                RandomMissionTutorial();
            }
            // Resizes the caption image to match whichever caption sprite was just assigned.
            _missionCaption.SetNativeSize();

            _missionMesssage.text = structure.Mission.Mission.DisplayMessage;

            // Only Easy, Normal and Hard show a difficulty icon; Last and any other type hide the
            // difficulty object.
            switch (structure.Mission.Mission.Type)
            {
                case QuestMissionType.Easy:
                    _difficultyIcon.sprite = _easyIconSprite;
                    _difficulty.SetActive(true);
                    break;
                case QuestMissionType.Normal:
                    _difficultyIcon.sprite = _noramalIconSprite;
                    _difficulty.SetActive(true);
                    break;
                case QuestMissionType.Hard:
                    _difficultyIcon.sprite = _hardIconSprite;
                    _difficulty.SetActive(true);
                    break;
                default:
                    _difficulty.gameObject.SetActive(false);
                    break;
            }

            // There is no default case, so a power type outside these three leaves whatever sprite
            // the icon already had.
            switch (structure.Mission.Mission.BattleDeckType.GetPowerType())
            {
                case BattleDeckPowerType.Offense:
                    _deckTypeIcon.sprite = _offenseSprite;
                    break;
                case BattleDeckPowerType.Defense:
                    _deckTypeIcon.sprite = _defenseSprite;
                    break;
                case BattleDeckPowerType.Total:
                    _deckTypeIcon.sprite = _totalSprite;
                    break;
            }

            // Labels each BP toggle with its multiplier: toggle i, in hierarchy order, shows
            // BpBoostMap[i] followed by the 倍 suffix. The map must therefore answer every index
            // the toggles reach, and each toggle needs a child named Use that has a Text.
            var toggles = _bpToggleGroup.GetComponentsInChildren<Toggle>();
            for (var i = 0; i < toggles.Length; i++)
            {
                var text = toggles[i].transform.FindChild("Use").GetComponent<Text>();
                var textSb = new StringBuilder();
                textSb.Append(structure.BpBoostMap[i]);
                textSb.Append("倍");
                text.text = textSb.ToString();
            }

            // Shows deck power for whichever toggle is already on, or for cost 0 when none is.
            _deckview.SetBp(CurrentBpCost);
        }

        /// <summary>
        /// Activates the view before starting the coroutine, because Unity cannot start a coroutine
        /// on an inactive object.
        /// </summary>
        public void StartApperAnimation()
        {
            gameObject.SetActive(true);
            StartCoroutine(ApperAnimation());
        }

        /// <summary>
        /// Two-phase entrance in which the character panel and the state panel move in mirror
        /// image. Phase one uses an exponential ease-out over 1.0 to move them from 480 and -480 to
        /// 20 units past their resting X. Phase two drifts them linearly over 3.0 back to their
        /// resting X. Each loop yields before writing, so the first position is applied on the next
        /// frame, and a phase ends only when both values report Completed.
        /// </summary>
        IEnumerator ApperAnimation()
        {
            var characterViewEasing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            characterViewEasing.EasingFunction = EasingUtil.easeOutExpo;
            characterViewEasing.Ease(480, _characterViewDefaultX + 20, 1.0f);

            var characterStateViewEasing = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            characterStateViewEasing.EasingFunction = EasingUtil.easeOutExpo;
            characterStateViewEasing.Ease(-480, _characterStateViewDefaultX - 20, 1.0f);

            while (true)
            {
                yield return null;

                {
                    // Only X changes; Y and Z keep their current values.
                    var pos = _characterView.transform.localPosition;
                    pos.x = characterViewEasing.Value;
                    _characterView.transform.localPosition = pos;
                }

                {
                    var pos = _characterStateView.transform.localPosition;
                    pos.x = characterStateViewEasing.Value;
                    _characterStateView.transform.localPosition = pos;
                }

                if (characterViewEasing.Completed && characterStateViewEasing.Completed)
                {
                    break;
                }
            }

            var characterViewEasing2 = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            characterViewEasing2.EasingFunction = EasingUtil.linear;
            characterViewEasing2.Ease( _characterViewDefaultX + 20, _characterViewDefaultX, 3.0f);

            var characterStateViewEasing2 = new TimeEasingValue(TimeEasingValue.TimeType.DefaultTime);
            characterStateViewEasing2.EasingFunction = EasingUtil.linear;
            characterStateViewEasing2.Ease(_characterStateViewDefaultX - 20, _characterStateViewDefaultX, 3.0f);

            while (true)
            {
                yield return null;

                {
                    var pos = _characterView.transform.localPosition;
                    pos.x = characterViewEasing2.Value;
                    _characterView.transform.localPosition = pos;
                }

                {
                    var pos = _characterStateView.transform.localPosition;
                    pos.x = characterStateViewEasing2.Value;
                    _characterStateView.transform.localPosition = pos;
                }

                if (characterViewEasing2.Completed && characterStateViewEasing2.Completed)
                {
                    break;
                }
            }

            {
                // Once the eased motion ends, the state panel's X is written directly to its
                // resting value.
                var pos = _characterStateView.transform.localPosition;
                pos.x = _characterStateViewDefaultX;
                _characterStateView.transform.localPosition = pos;
            }

            {
                var pos = _characterStateView.transform.localPosition;
                pos.x = _characterStateViewDefaultX;
                _characterStateView.transform.localPosition = pos;
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Accepts the mission at the currently selected BP cost. When the server replies, Callback
        /// is taken and cleared, then called with the response, and only after that are the
        /// tutorial overlays destroyed.
        /// </summary>
        public void OnClickedExecuteButton()
        {
            var request = UpdateSessionRequest.CreateForBeforeMission(true, CurrentBpCost);
            AppSceneController.CommunicateServer<UpdateSessionResponse>(request, (response) =>
            {
                var callback = Callback;
                Callback = null;
                callback(response);
                _tutorialRoot.DestroyAll();
            });
        }

        public void OnClickedRefuseButton()
        {
            // The refuse request carries no BP cost; unlike execute, its reply handler leaves the
            // tutorial overlays in place.
            var request = UpdateSessionRequest.CreateForBeforeMission(false);
            AppSceneController.CommunicateServer<UpdateSessionResponse>(request, (response) =>
            {
                var callback = Callback;
                Callback = null;
                callback(response);
            });
        }

        /// <summary>
        /// Opens the item-use sub-controller for BP healing; any change to the user's BP reaches
        /// the gauges through DeckWindow's per-frame check, not through this view.
        /// </summary>
        public void OnClickedHealButton()
        {
            var parameter = ItemUseController.GenerateParameter(ItemUseType.HealBp, null, null);
            AppApplication.AddSubController<ItemUseController>(parameter);
        }

        /// <summary>
        /// Only the enabled case acts, so turning a toggle off does nothing here. On selection it
        /// moves the tutorial finger onto the execute button, making that button the tutorial's
        /// next target, and refreshes the power preview for the new cost.
        /// </summary>
        public void OnChangedBpToggle(bool enabled)
        {
            if (enabled)
            {
                _tutorialRoot.DestroyAll();
                _tutorialRoot.DisplayTutorialFinger(_executeButton.gameObject, TutorialFingerType.DOWN, new Vector3(0, 50, 0), 1.0f);
                _tutorialRoot.CreateTutorialButton(_executeButton);

                _deckview.SetBp(CurrentBpCost);
            }
        }

        #endregion

        #region private members

        /// <summary>
        /// Returns the BpToggle cost of the first active toggle, or 0 when no toggle is on; every
        /// toggle in the group needs a BpToggle component.
        /// </summary>
        int CurrentBpCost
        {
            get
            {
                var enabledToggle = _bpToggleGroup.ActiveToggles().FirstOrDefault();
                return enabledToggle != null ? enabledToggle.GetComponent<BpToggle>().BpCost : 0;
            }
        }

        #endregion

        //依頼の（タイトル）情報チュートリアル
        private void LastMissionTutorial()
        {
            // The steps are declared last-first because each lambda passes the next one as its
            // completion callback, and a local must be declared before a lambda can use it. The
            // steps run as the opening message, then tutorialCallback, 2, 3 and finally 4. Step 4
            // points the finger at the fourth BP toggle, so the group needs at least four toggles.
            Action tutorialCallback4 = () =>
            {
                var toggles = _bpToggleGroup.GetComponentsInChildren<Toggle>();
                _tutorialRoot.DisplayTutorialFinger(toggles[3].gameObject, TutorialFingerType.DOWN, new Vector3(0, 50, 0), 1.0f);
                _tutorialRoot.CreateTutorialButton(toggles[3]);
            };

            Action tutorialCallback3 = () =>
            {
                var message = new StringBuilder();
                message.AppendLine("よ～し、<color=#fe4e46>BP</color>も３つ使っちゃおう！");
                message.Append("全力でいくよ、転校生くん！");
                _tutorialRoot.DisplayTutorialMessage(gameObject, message.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SERIOUS, tutorialCallback4);
            };
            
            Action tutorialCallback2 = () =>
            {
                var message = new StringBuilder();
                message.Append("<color=#fe4e46>ガッツ</color>が高いから");
                message.AppendLine();
                message.Append("<color=#fe4e46>デッキ</color>が万全の力を発揮しているみたい♪");
                _tutorialRoot.DisplayTutorialMessage(gameObject, message.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, tutorialCallback3);
            };

            Action tutorialCallback = () =>
            {
                var message = new StringBuilder();
                message.Append("ちなみに<color=#fe4e46>依頼</color>はお願いとは違って");
                message.AppendLine();
                message.Append("あきらめることはできないから注意してね！");
                _tutorialRoot.DisplayTutorialMessage(gameObject, message.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SERIOUS, tutorialCallback2);
            };

            var tutorialText = new StringBuilder();
            tutorialText.Append("むむ！ゆうちゃんから<color=#fe4e46>依頼</color>がきたよ");
            tutorialText.AppendLine();
            tutorialText.Append("よ～し。さっそく引き受けよう！");

            _tutorialRoot.DisplayTutorialMessage(gameObject, tutorialText.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SERIOUS, tutorialCallback);
        }

        //お願いの（タイトル）情報チュートリアル
        private void RandomMissionTutorial()
        {

            // Uses the same last-first chaining as the last-mission tutorial: the opening message
            // leads step by step through tutorialCallback up to tutorialCallback11, which points
            // the finger at the second BP toggle and makes it the next target.
            Action tutorialCallback11 = () =>
            {
                var toggles = _bpToggleGroup.GetComponentsInChildren<Toggle>();
                _tutorialRoot.DisplayTutorialFinger(toggles[1].gameObject, TutorialFingerType.DOWN, new Vector3(0, 50, 0), 1.0f);
                _tutorialRoot.CreateTutorialButton(toggles[1]);
            };

            Action tutorialCallback10 = () =>
            {
                var message = new StringBuilder();
                message.Append("生徒からの<color=#fe4e46>お願い</color>には");
                message.AppendLine();
                message.Append("一度しか挑戦できないんだ");
                message.AppendLine();
                message.Append("手を抜かず、全力で取り組んでいこうね！");
                _tutorialRoot.DisplayTutorialMessage(gameObject, message.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SERIOUS, tutorialCallback11);
            };
            
            Action tutorialCallback9 = () =>
            {
                // This is the only step in the chain that clears the overlays before showing its
                // message, and it runs right after the step that added the BP-list arrow.
                _tutorialRoot.DestroyAll();
                _tutorialRoot.DisplayTutorialMessage(gameObject, "あっ、それと注意がひとつだけ！", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SURPRISE, tutorialCallback10);
            };
            
            Action tutorialCallback8 = () =>
            {
                _tutorialRoot.DisplayTutorialMessage(gameObject, "今回は<color=#fe4e46>BP</color>を1つ使ってみようか", TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.DEFAULT, tutorialCallback9);
            };
            
            Action tutorialCallback7 = () =>
            {
                var message = new StringBuilder();
                message.Append("デッキのパラメーターは<color=#fe4e46>BP</color>を");
                message.AppendLine();
                message.Append("使ったぶんだけ上がるよ！");
                _tutorialRoot.DisplayTutorialMessage(gameObject, message.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SERIOUS, tutorialCallback8);
                // The arrow over the BP list is shown together with this message, not as a
                // separate step.
                _tutorialRoot.DisplayTutorialArrow(_bpList, TutorialArrowType.DOWN_RIGHT_OBLIQUE, new Vector3(0, 50, 0));
            };
            
            Action tutorialCallback6 = () =>
            {
                var message = new StringBuilder();
                message.Append("もちろん、後から自分の<color=#fe4e46>デッキ</color>も作れるから");
                message.AppendLine();
                message.Append("安心して☆");
                _tutorialRoot.DisplayTutorialMessage(gameObject, message.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.DEFAULT, tutorialCallback7);
            };
            
            Action tutorialCallback5 = () =>
            {
                var message = new StringBuilder();
                message.Append("それじゃ、今回は特別に");
                message.AppendLine();
                message.Append("わたしの<color=#fe4e46>デッキ</color>を貸してあげるね♪");
                _tutorialRoot.DisplayTutorialMessage(gameObject, message.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.JOY, tutorialCallback6);
            };
            
            Action tutorialCallback4 = () =>
            {
                var message = new StringBuilder();
                message.Append("と言っても、");
                message.AppendLine();
                message.Append("君はまだ<color=#fe4e46>デッキ</color>を持ってなかったよね？");
                _tutorialRoot.DisplayTutorialMessage(gameObject, message.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SAD, tutorialCallback5);
            };
            
            Action tutorialCallback3 = () =>
            {
                var message = new StringBuilder();
                message.Append("生徒からの<color=#fe4e46>お願い</color>では");
                message.AppendLine();
                message.Append("自分の<color=#fe4e46>デッキ</color>を使うことになるよ");
                _tutorialRoot.DisplayTutorialMessage(gameObject, message.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.DEFAULT, tutorialCallback4);
            };
            
            Action tutorialCallback2 = () =>
            {
                var message = new StringBuilder();
                message.Append("どの場所で起こるかわからないから、");
                message.AppendLine();
                message.Append("油断しないでね");
                _tutorialRoot.DisplayTutorialMessage(gameObject, message.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.DEFAULT, tutorialCallback3);
            };
            
            Action tutorialCallback = () =>
            {
                var message = new StringBuilder();
                message.Append("校内では、こうやって");
                message.AppendLine();
                message.Append("頼みごとをされるときがあるんだ");
                _tutorialRoot.DisplayTutorialMessage(gameObject, message.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SERIOUS, tutorialCallback2);
            };
            
            var tutorialText = new StringBuilder();
            tutorialText.Append("わわっ！");
            tutorialText.AppendLine();
            tutorialText.Append("ななちゃんから<color=#fe4e46>お願い</color>をされちゃったよ！");
            
            _tutorialRoot.DisplayTutorialMessage(gameObject, tutorialText.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.SURPRISE, tutorialCallback);
        }
        #endregion
    }
}
