using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.RaidMissionIndices
{
    /// <summary>
    /// Renders one active raid mission row. It sets the type ribbon, the deck-type icon, the name,
    /// the level and the finder or "my mission" label. It also sets the state of the support
    /// button, the remaining time and a click handler that opens the mission. Show is called each
    /// time the row is created and filled by ActiveMissionsView.
    /// </summary>
    public class ActiveMissionItem : MonoBehaviour
    {
        [SerializeField]
        private Image _ribonLarge;
        [SerializeField]
        private Image _ribonEmergency;
        [SerializeField]
        private AsyncImageLoader _missionImage;
        [SerializeField]
        private Image _iconPhysical;
        [SerializeField]
        private Image _iconBrain;
        [SerializeField]
        private Image _iconCreativity;
        [SerializeField]
        private Text _textMissionName;
        [SerializeField]
        private Text _textMissionLevel;
        [SerializeField]
        private Text _textOwnerUser;
        [SerializeField]
        private Text _textMyMission;
        [SerializeField]
        private Text _textRemainingTimes;
        [SerializeField]
        private Text _textDescription;
        [SerializeField]
        private Button _noButton;
        [SerializeField]
        private Text _textNoButtonEnabled;
        [SerializeField]
        private Text _textNoButtonDesabled;
        [SerializeField]
        private Button _missionButton;

        public void Show(UserEventRaidMissionActiveMission mission)
        {
            gameObject.SetActive(true);
            // Each ribbon and icon is switched on only when its enum value matches. A type or deck
            // type outside these values leaves them all hidden.
            _ribonLarge.gameObject.SetActive(mission.Type == RaidMissionType.Large);
            _ribonEmergency.gameObject.SetActive(mission.Type == RaidMissionType.Emergency);
            _missionImage.RequestedAsset = mission.ImageAsset;
            _iconPhysical.gameObject.SetActive(mission.DeckType == BattleDeckType.PveOffense);
            _iconBrain.gameObject.SetActive(mission.DeckType == BattleDeckType.PveDefense);
            _iconCreativity.gameObject.SetActive(mission.DeckType == BattleDeckType.PveTotal);
            _textMissionName.text = mission.Name;
            _textMissionLevel.text = "Lv." + mission.Level.ToString();
            // The owner id is compared with the logged-in user from UserService. This decides
            // whether the "my mission" label or the finder name is shown.
            if (mission.OwnerUserId == UserService.SharedInstance.User.Id)
            {
                _textMyMission.gameObject.SetActive(true);
                _textOwnerUser.gameObject.SetActive(false);
                _noButton.interactable = false; //自分の時は助けられない
                _textNoButtonEnabled.gameObject.SetActive(!_noButton.interactable);
                _textNoButtonDesabled.gameObject.SetActive(_noButton.interactable);
            }
            else
            {
                _textMyMission.gameObject.SetActive(false);
                _textOwnerUser.gameObject.SetActive(true);
                _textOwnerUser.text = "発見者：" + mission.OwnerUserName;
                // Someone else's mission can be supported only while it has not been attacked yet.
                _noButton.interactable = !mission.Attacked;
                _textNoButtonEnabled.gameObject.SetActive(!_noButton.interactable);
                _textNoButtonDesabled.gameObject.SetActive(_noButton.interactable);
            }
            // The time left is added to DateTime(0) so it can be formatted as a clock. For
            // example, 1 h 5 min 30 s left gives "01時間05分30秒". When ExpiredAt has passed, the
            // "time up" text is shown instead.
            _textRemainingTimes.text = mission.ExpiredAt > System.DateTime.Now ? new DateTime(0).Add(mission.ExpiredAt - DateTime.Now).ToString("HH時間mm分ss秒") : "時間切れ";
            _textDescription.text = mission.Description;
            // Old listeners are cleared first, so calling Show again does not stack several
            // handlers on the button. The lambda captures this mission's owner id and mission id.
            _missionButton.onClick.RemoveAllListeners();
            _missionButton.onClick.AddListener(() =>
            {
                var parameter = RaidMissionController.GenerateParameter(
                    ownerUserId: mission.OwnerUserId,
                    userRaidMissionId: mission.Id
                );
                AppApplication.SwitchController<RaidMissionController>(parameter);
            });
        }
    }
}
