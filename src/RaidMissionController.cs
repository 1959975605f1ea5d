/*
 * Shows one raid mission picked by an owner user id and a user raid mission id. onWillAppear
 * fetches the mission, the user's decks and per-deck BP power tables, then ShowView hides every
 * state-specific widget and turns on only the set for the mission's state: expired, active or
 * completed. While the scene runs, Update redraws the BP gauges and a countdown built from the
 * server's remaining seconds plus local elapsed time. When the countdown reaches zero, the mission
 * is fetched again and redrawn. Attack, give-up, help and deck-switch handlers call the server or
 * other controllers and reuse the same refresh methods, so they all rely on _mission and _decks
 * already being filled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace Lorderix
{
    public class RaidMissionController : AppSceneController
    {
        [SerializeField]
        private AsyncTextureLoader _background;
        [SerializeField]
        private AsyncTextureLoader _characterImage;
        [SerializeField]
        private UnityEngine.UI.Image _timeoutTextImage;
        [SerializeField]
        private UnityEngine.UI.Image _clearTextImage;
        [SerializeField]
        private GameObject _remainingTimeMark;
        [SerializeField]
        private UnityEngine.UI.Text _remainingTimeText;
        [SerializeField]
        private UnityEngine.UI.Text _characterNameText;
        [SerializeField]
        private UnityEngine.UI.Text _messageText;
        [SerializeField]
        private UnityEngine.UI.Text _levelText;
        [SerializeField]
        private UnityEngine.UI.Slider _hpSlider;
        [SerializeField]
        private UnityEngine.UI.Text _hpText;
        [SerializeField]
        private UnityEngine.UI.Text _maxHpText;
        [SerializeField]
        private UnityEngine.UI.Image _raidTypeLargeImage;
        [SerializeField]
        private UnityEngine.UI.Image _raidTypeEmergencyImage;
        [SerializeField]
        private UnityEngine.UI.Image _deckTypePhysicalImage;
        [SerializeField]
        private UnityEngine.UI.Image _deckTypeBrainImage;
        [SerializeField]
        private UnityEngine.UI.Image _deckTypeCreativityImage;
        [SerializeField]
        private UnityEngine.UI.Button _giveUpButton;
        [SerializeField]
        private UnityEngine.UI.Button _helpMeButton;
        [SerializeField]
        private UnityEngine.UI.Button _showQuestButton;
        [SerializeField]
        private UnityEngine.UI.Button _showEventTopButton;
        [SerializeField]
        private UnityEngine.UI.Button _showSupportFriendsLeftButton;
        [SerializeField]
        private UnityEngine.UI.Button _showSupportFriendsMiddleButton;
        [SerializeField]
        private RaidMissions.BeforeRaidMissionView _beforeRaidMissionView;
        [SerializeField]
        private RaidMissions.RaidMissionRewardView _rewardView;
        [SerializeField]
        private RaidMissions.HelpMeConfirmView _helpMeConfirmView;
        [SerializeField]
        private RaidMissions.SupportedFriendsView _supportedFriendsView;
        [SerializeField]
        private AsyncTextureLoader[] _deckCharacterImages;
        [SerializeField]
        private UnityEngine.UI.Text _deckNameLabel;
        [SerializeField]
        private UnityEngine.UI.Text _deckTotalPower;
        [SerializeField]
        private UnityEngine.GameObject _deckTypePhysicalIcon;
        [SerializeField]
        private UnityEngine.GameObject _deckTypeBrainIcon;
        [SerializeField]
        private UnityEngine.GameObject _deckTypeCreativityIcon;
        [SerializeField]
        private UnityEngine.GameObject _deckTypePhysicalText;
        [SerializeField]
        private UnityEngine.GameObject _deckTypeBrainText;
        [SerializeField]
        private UnityEngine.GameObject _deckTypeCreativityText;
        [SerializeField]
        private UnityEngine.UI.Image[] _bpGauges;

        [SerializeField]
        private GameObject _enemyView;
        [SerializeField]
        private GameObject _enemyViewUpPivot;
        [SerializeField]
        private GameObject _enemyViewCenterPivot;

        /// <summary>
        /// Replaced by each server response (show, expiry re-fetch, attack), so every redraw reads
        /// the latest copy.
        /// </summary>
        private Structures.ViewRaidMission _mission;
        private List<Structures.ViewDeck> _decks;
        /// <summary>
        /// Index into both _decks and _bpBoostDeckTotalPowerMaps, so the two lists are expected to
        /// line up deck by deck.
        /// </summary>
        private int _currentDeckIndex;
        /// <summary>
        /// Null until the first frame, which forces the first RefreshUserCurrentBp call to draw the
        /// gauges.
        /// </summary>
        private int? _prevBP;
        /// <summary>
        /// Local clock reading taken when _mission was last received; the countdown subtracts time
        /// elapsed since then from the server's remaining seconds.
        /// </summary>
        private float _startedTime;
        /// <summary>
        /// Last minute-of-hour value written to the label, so the text is rebuilt only when that
        /// value changes.
        /// </summary>
        private int? _prevRemainingMinutes;
        /// <summary>
        /// One dictionary per deck, mapping a BP amount to the deck's total power when that much BP
        /// is spent.
        /// </summary>
        private List<Dictionary<int, int>> _bpBoostDeckTotalPowerMaps;
        private string _ownerUserId;
        private string _userRaidMissionId;
        /// <summary>
        /// Latches once the countdown hits zero so the expiry re-fetch is sent only one time, not
        /// on every following frame.
        /// </summary>
        private bool _raidMissionExpired;

        public static string SceneName { get { return "RaidMission"; } }

        protected override BgmType BGM { get { return BgmType.MissionBefore; } }

        /// <summary>
        /// Packs the two ids under the keys that onWillAppear reads back, so callers open this
        /// scene through this method.
        /// </summary>
        public static GameKit.ControllerParameter GenerateParameter(string ownerUserId, string userRaidMissionId)
        {
            return new GameKit.ControllerParameter() {
                { "owner_user_id", ownerUserId },
                { "user_raid_mission_id", userRaidMissionId },
            };
        }

        protected override void onWillAppear(GameKit.ControllerParameter controllerParameter, System.Action<GameKit.IControllerTransitionStatus> completion)
        {
            var ownerUserId = controllerParameter.GetValue<string>("owner_user_id");
            var userRaidMissionId = controllerParameter.GetValue<string>("user_raid_mission_id");
            _ownerUserId = ownerUserId;
            _userRaidMissionId = userRaidMissionId;
            var request = new API.Events.RaidMissions.ShowRequest(_ownerUserId, _userRaidMissionId);
            // completion is invoked with Completed only after the response has filled the fields
            // and drawn the view; it is also handed to the call itself.
            this.CommunicateServerOnWillAppear<API.Events.RaidMissions.ShowResponse>(request, response =>
            {
                _mission = response.Mission;
                _decks = response.ViewDecks;
                _bpBoostDeckTotalPowerMaps = response.BpBoostDeckTotalPowerMaps;
                // The background asset is chosen from the mission's background id and time range,
                // both turned into strings for the lookup.
                _background.RequestedAsset = AssetDictionary.GetBackgroundImage(_mission.Mission.BackgroundId.ToString(), _mission.Mission.TimeRange.ToString());
                _characterImage.RequestedAsset = _mission.Mission.TargetCharacterImageAsset;
                // Resets the countdown base at the moment the server's remaining seconds arrive.
                _startedTime = Time.realtimeSinceStartup;
                ShowView();
                completion?.Invoke(GameKit.ControllerTransitionStatus.Completed);
            }, completion);
        }

        private void ShowView()
        {
            // Everything state-specific is hidden first, so a redraw after an attack or expiry
            // never leaves widgets from the previous state visible.
            InitializeViewItems();
            _characterNameText.text = _mission.Mission.Name;
            _levelText.text = _mission.UserRaidMission.Level.ToString();
            // The max label carries a leading slash and the reward suffix, so it reads as the
            // denominator beside _hpText.
            _maxHpText.text = "/" + _mission.MaxHp.ToString() + _mission.RaidMission.RewardPtSuffix;
            _hpText.text = _mission.Hp.ToString();
            // Casting to float keeps the division from truncating; for example, Hp 300 of MaxHp
            // 1200 gives 0.25.
            _hpSlider.normalizedValue = _mission.Hp / (float)_mission.MaxHp;
            _raidTypeLargeImage.gameObject.SetActive(_mission.RaidMissionType == RaidMissionType.Large);
            _raidTypeEmergencyImage.gameObject.SetActive(_mission.RaidMissionType == RaidMissionType.Emergency);
            _deckTypePhysicalImage.gameObject.SetActive(_mission.Mission.BattleDeckType == BattleDeckType.PveOffense);
            _deckTypeBrainImage.gameObject.SetActive(_mission.Mission.BattleDeckType == BattleDeckType.PveDefense);
            _deckTypeCreativityImage.gameObject.SetActive(_mission.Mission.BattleDeckType == BattleDeckType.PveTotal);
            // Expired is checked before Active, so an expired mission always shows the timeout
            // layout even if it also reports active.
            if (_mission.Expired)
            {
                _timeoutTextImage.gameObject.SetActive(true);
                _showEventTopButton.gameObject.SetActive(true);
                _showQuestButton.gameObject.SetActive(true);
                _showSupportFriendsLeftButton.gameObject.SetActive(true);
                _messageText.text = _mission.RaidMission.DisplayLoseMessage;
                _enemyView.transform.position = _enemyViewCenterPivot.transform.position;
            }
            else if (_mission.Active)
            {
                _beforeRaidMissionView.Show();
                _remainingTimeMark.SetActive(true);
                RefreshRemainingTime();
                // Once the user has attacked, giving up is replaced by help and supporter buttons;
                // help stays disabled if support was already requested.
                if (_mission.Attacked)
                {
                    _helpMeButton.gameObject.SetActive(true);
                    _helpMeButton.interactable = !_mission.UserRaidMission.SupportRquested;
                    _showSupportFriendsMiddleButton.gameObject.SetActive(true);
                }
                else
                {
                    _giveUpButton.gameObject.SetActive(true);
                }
                _messageText.text = _mission.Mission.DisplayMessage;
                _enemyView.transform.position = _enemyViewUpPivot.transform.position;
            }
            else if (_mission.UserRaidMission.Status == RaidMissionStatus.Completed)
            {
                _rewardView.Show(_mission.RewardContents);
                _clearTextImage.gameObject.SetActive(true);
                _showEventTopButton.gameObject.SetActive(true);
                _showQuestButton.gameObject.SetActive(true);
                _showSupportFriendsLeftButton.gameObject.SetActive(true);
                _messageText.text = _mission.RaidMission.DisplayWinMessage;
            }
            else
            {
                OnClickedBackButton();
            }

            // Starts on the user's favorite deck; FindIndex returns -1 when none matches, which
            // falls back to the first deck.
            _currentDeckIndex = _decks.FindIndex(x => x.UserDeck.DeckId == UserService.SharedInstance.User.FavoriteDeckId);
            if (_currentDeckIndex < 0)
                _currentDeckIndex = 0;
            ShowDeckType();
            RefreshDeck(_currentDeckIndex);
        }

        private void InitializeViewItems()
        {
            _timeoutTextImage.gameObject.SetActive(false);
            _clearTextImage.gameObject.SetActive(false);
            _remainingTimeMark.SetActive(false);
            _helpMeButton.gameObject.SetActive(false);
            _giveUpButton.gameObject.SetActive(false);
            _showEventTopButton.gameObject.SetActive(false);
            _showQuestButton.gameObject.SetActive(false);
            _showSupportFriendsLeftButton.gameObject.SetActive(false);
            _showSupportFriendsMiddleButton.gameObject.SetActive(false);
            _beforeRaidMissionView.Hide();
            _rewardView.Hide();
            _helpMeConfirmView.Hide();
        }

        private void ShowDeckType()
        {
            _deckTypePhysicalIcon.SetActive(false);
            _deckTypeBrainIcon.SetActive(false);
            _deckTypeCreativityIcon.SetActive(false);
            _deckTypePhysicalText.SetActive(false);
            _deckTypeBrainText.SetActive(false);
            _deckTypeCreativityText.SetActive(false);
            switch (_mission.Mission.BattleDeckType)
            {
                case BattleDeckType.PveOffense:
                    _deckTypePhysicalIcon.SetActive(true);
                    _deckTypePhysicalText.SetActive(true);
                    break;
                case BattleDeckType.PveDefense:
                    _deckTypeBrainIcon.SetActive(true);
                    _deckTypeBrainText.SetActive(true);
                    break;
                case BattleDeckType.PveTotal:
                    _deckTypeCreativityIcon.SetActive(true);
                    _deckTypeCreativityText.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Runs every frame; both refreshes are cheap when nothing changed because they compare
        /// with the previous value before touching the UI.
        /// </summary>
        private void Update()
        {
            RefreshUserCurrentBp();
            RefreshRemainingTime();
        }

        private void RefreshDeck(int index)
        {
            // With no decks the label and images are left as they were.
            if (_decks.Count == 0) return;
            var deck = _decks[index];
            _deckNameLabel.text = deck.UserDeck.Name;
            // Each card fills the image slot at its own position, so card i uses
            // _deckCharacterImages[i].
            foreach (var item in deck.ViewCards.Select((v, i) => new { v, i }))
            {
                _deckCharacterImages[item.i].RequestedAsset = item.v.SquareFrameImageAsset;
            }
        }

        /// <summary>
        /// Looks up the current deck's table with the BP chosen in _beforeRaidMissionView; the
        /// deck-switch handlers call it after changing _currentDeckIndex.
        /// </summary>
        public void RefreshDeckTotalPower()
        {
            _deckTotalPower.text = _bpBoostDeckTotalPowerMaps[_currentDeckIndex][_beforeRaidMissionView.SelectedBp].ToString();
        }

        private void RefreshUserCurrentBp()
        {
            // Gauges are redrawn only when the user's BP differs from the last drawn value.
            if (_prevBP != UserService.SharedInstance.User.Bp)
            {
                for (var i = 0; i < _bpGauges.Length; i++)
                {
                    // Gauge i is shown when i is below BP; with BP 3 and five gauges, gauges 0 to
                    // 2 are on and 3 and 4 are off.
                    _bpGauges[i].gameObject.SetActive(i < UserService.SharedInstance.User.Bp);
                }
                _prevBP = UserService.SharedInstance.User.Bp;
            }
        }

        private void RefreshRemainingTime()
        {
            // Only active missions count down; other states leave the label untouched.
            if (_mission.Active)
            {
                // Elapsed real time is rounded to whole seconds and clamped so the remaining time
                // never goes below zero.
                var passedTime = Convert.ToInt32(Time.realtimeSinceStartup - _startedTime);
                var remainingSeconds = Math.Max(_mission.RemainingSecondsToExpiredAt - passedTime, 0);
                // Worked example: 3725 remaining seconds gives 62 minutes, 2 minutes within the
                // hour and 1 hour, so the label shows an hours part of 1 and a minutes part of 2.
                var remainingMinutes = remainingSeconds / 60;
                var minutesInHour = (remainingMinutes % 60);
                var remainingHours = remainingMinutes / 60;
                if (_prevRemainingMinutes != minutesInHour)
                {
                    var sb = new StringBuilder();
                    sb.Append("残り　");
                    // The hours part is added only when at least one full hour remains; minutes
                    // are always shown.
                    if (remainingHours > 0)
                    {
                        sb.AppendFormat("{0}時間", remainingHours.ToString());
                    }
                    sb.AppendFormat("{0}分", minutesInHour.ToString());
                    _remainingTimeText.text = sb.ToString();
                    _prevRemainingMinutes = minutesInHour;
                }

                // At zero the mission is fetched again instead of being marked expired locally,
                // and ShowView then draws whatever state the server returns.
                if (remainingSeconds == 0 && !_raidMissionExpired)
                {
                    _raidMissionExpired = true;
                    var request = new API.Events.RaidMissions.ShowRequest(_ownerUserId, _userRaidMissionId);
                    CommunicateServer<API.Events.RaidMissions.ShowResponse>(request, response =>
                    {
                        _mission = response.Mission;
                        _startedTime = Time.realtimeSinceStartup;
                        ShowView();
                    });
                }
            }
        }

        public override void OnClickedBackButton()
        {
            // Passing EventTopController tells the list scene to return to the event top when its
            // own back button is pressed.
            var parameter = RaidMissionIndexController.GenerateParameter(typeof(EventTopController));
            AppApplication.SwitchController<RaidMissionIndexController>(parameter);
        }

        public void OnClickedGiveUpButton()
        {
            // The give-up request is sent only when the user confirms; the server's reply then
            // leads to the quest list.
            ModalDialog.ShowYesNo("確認", "本当にあきらめますか？", yes =>
            {
                if (yes)
                {
                    var request = new API.Events.RaidMissions.GiveUpRequest(_mission.UserRaidMission.Id);
                    CommunicateServer<API.Events.RaidMissions.GiveUpResponse>(request, response =>
                    {
                        AppApplication.SwitchController<QuestIndexController>(null);
                    });
                }
            }, ModalDialog.SizeType.S);
        }

        public void OnClickedHelpMeButton()
        {
            _helpMeConfirmView.Show(_mission);
        }

        /// <summary>
        /// Called from the confirm view; on success it disables the help button so the request
        /// cannot be sent twice from this screen.
        /// </summary>
        public void OnClickedHelpMeRequestButton()
        {
            var request = new API.Events.RaidMissions.HelpMeRequest();
            CommunicateServer<API.Events.RaidMissions.HelpMeResponse>(request, response =>
            {
                _helpMeConfirmView.Hide();
                _helpMeButton.interactable = false;
                ModalDialog.ShowOK("確認", "フレンドに救援を求めました", null, ModalDialog.SizeType.S);
            });
        }

        public void OnClickedExecuteButton()
        {
            // If the chosen BP is more than the user has, the BP item screen opens instead and no
            // attack is sent.
            if (_beforeRaidMissionView.SelectedBp > UserService.SharedInstance.User.Bp)
            {
                var bpItemUseParameter = ItemUseController.GenerateParameter(ItemUseType.HealBp);
                AppApplication.AddSubController<ItemUseController>(bpItemUseParameter);
                return;
            }
            var request = new API.Events.RaidMissions.AttackRequest(
                _mission.UserRaidMission.UserId,
                _mission.UserRaidMission.Id,
                _decks[_currentDeckIndex].UserDeck.DeckId,
                _beforeRaidMissionView.SelectedBp);
            CommunicateServer<API.Events.RaidMissions.AttackResponse>(request, response =>
            {
                _mission = response.Mission;
                _startedTime = Time.realtimeSinceStartup;
                // The current BGM is captured before the battle animation so it can be restored,
                // and the view redrawn, only when the animation calls back.
                var beforeBGM = CommonAudioPlayer.CurrentBGM;
                var missionAnimationSubControllerParameter = MissionAnimationSubController.GenerateParameter(response.BattleRaidMission, response.MissionResult,
                    () =>
                    {
                        CommonAudioPlayer.PlayBGMAsync(beforeBGM, 1.0f);
                        ShowView();
                    });
                AppApplication.AddSubController<MissionAnimationSubController>(missionAnimationSubControllerParameter, null, Loading.LoadingViewType.FullScreen);
            });
        }

        public void OnClickedShowQuestButton()
        {
            var questParameter = QuestIndexController.GenerateParameterToEventQuest();
            AppApplication.SwitchController<QuestIndexController>(questParameter);
        }

        public void OnClickedShowEventTopButton()
        {
            AppApplication.SwitchController<EventTopController>(null);
        }

        public void OnClickedShowSupportFriendsButton()
        {
            // Asks for the users who are keys of the damage map base, then pairs each returned
            // user with that user's damage from UserDamageMap.
            var request = new API.Events.RaidMissions.GetSupportedFriendsRequest(
                _mission.UserRaidMission.UserDamageMapBase.Keys.ToList()
            );
            CommunicateServer<API.Events.RaidMissions.GetSupportedFriendsResponse>(request, response =>
            {
                _supportedFriendsView.Show(response.ViewUsers.ToDictionary(x => x, x => _mission.UserRaidMission.UserDamageMap[x.User.Id]));
            });
        }

        public void OnClickedDeckForward()
        {
            // Wraps to the first deck after the last; with 3 decks, index 2 moves to 0.
            _currentDeckIndex = (_currentDeckIndex + 1) % _decks.Count;
            RefreshDeck(_currentDeckIndex);
            RefreshDeckTotalPower();
        }

        public void OnClickedDeckBack()
        {
            // Adding the count before the modulo keeps the index non-negative; with 3 decks, index
            // 0 moves to (0 - 1 + 3) % 3 = 2.
            _currentDeckIndex = (_currentDeckIndex - 1 + _decks.Count) % _decks.Count;
            RefreshDeck(_currentDeckIndex);
            RefreshDeckTotalPower();
        }

        public void OnClickedHealButton()
        {
            // When BP is already full, a notice is shown instead of the item screen.
            if (UserService.SharedInstance.User.BpIsMax)
            {
                ModalDialog.ShowOK("確認", "BPはMAXです", null, ModalDialog.SizeType.S);
            }
            else
            {
                var parameter = ItemUseController.GenerateParameter(ItemUseType.HealBp);
                AppApplication.AddSubController<ItemUseController>(parameter);
            }
        }
    }
}
