/*
 * Renders one finished raid mission row. It sets the type ribbon, the deck-type icon, the name,
 * the level and the finder or "my mission" label. It also shows the discovery time and a click
 * handler that opens the mission through RaidMissionController. Unlike the active row, it has no
 * support button and no countdown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.RaidMissionIndices
{
    public class FinishedMissionItem : MonoBehaviour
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
        private Text _textDiscoveredAt;
        [SerializeField]
        private Text _textDescription;
        [SerializeField]
        private Button _missionButton;

        public void Show(IFinishedRaidMission mission)
        {
            gameObject.SetActive(true);
            // Each ribbon and icon is switched on only when its enum value matches. A value
            // outside these leaves them all hidden.
            _ribonLarge.gameObject.SetActive(mission.Type == RaidMissionType.Large);
            _ribonEmergency.gameObject.SetActive(mission.Type == RaidMissionType.Emergency);
            _missionImage.RequestedAsset = mission.ImageAsset;
            _iconPhysical.gameObject.SetActive(mission.DeckType == BattleDeckType.PveOffense);
            _iconBrain.gameObject.SetActive(mission.DeckType == BattleDeckType.PveDefense);
            _iconCreativity.gameObject.SetActive(mission.DeckType == BattleDeckType.PveTotal);
            _textMissionName.text = mission.Name;
            _textMissionLevel.text = "Lv." + mission.Level.ToString();
            // This compares the owner with the logged-in user from UserService. The current user's
            // missions get the "my mission" label, and others show the finder's name.
            if (mission.OwnerUserId == UserService.SharedInstance.User.Id)
            {
                _textMyMission.gameObject.SetActive(true);
                _textOwnerUser.gameObject.SetActive(false);
            }
            else
            {
                _textMyMission.gameObject.SetActive(false);
                _textOwnerUser.gameObject.SetActive(true);
                _textOwnerUser.text = "発見者：" + mission.OwnerUserName;
            }
            // The discovery time is shown as month, day, hour and minute, in that order. For
            // example, 3 July 14:05 gives "07月03日14時05分".
            _textDiscoveredAt.text = mission.DiscoveredAt.ToString("MM月dd日HH時mm分");
            _textDescription.text = mission.Description;
            // Listeners are cleared first so a reused row keeps only one handler. The lambda opens
            // this mission by its owner id and mission id.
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
