/*
 * Fills the confirmation panel for calling for help on a raid mission. It shows the mission's
 * square image, the raid-type and deck-type markers, the name, the message, the level and the HP.
 * HP appears as text ("current" and "/max") and as a slider filled by the ratio of current to max.
 */
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.RaidMissions
{
    public class HelpMeConfirmView : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _cardImage;
        [SerializeField]
        private Image _raidTypeEmergencyImage;
        [SerializeField]
        private Image _raidTypeLargeImage;
        [SerializeField]
        private Image _deckTypePhysicalImage;
        [SerializeField]
        private Image _deckTypeBrainImage;
        [SerializeField]
        private Image _deckTypeTotalImage;
        [SerializeField]
        private Text _characterNameText;
        [SerializeField]
        private Text _messageText;
        [SerializeField]
        private Text _levelText;
        [SerializeField]
        private Slider _hpSlider;
        [SerializeField]
        private Text _hpText;
        [SerializeField]
        private Text _maxHpText;

        public void Show(ViewRaidMission mission)
        {
            gameObject.SetActive(true);
            _cardImage.RequestedAsset = mission.Mission.SquareImageAsset;
            // Each marker is active only when its enum value matches. Raid type comes from the
            // wrapper, while deck type comes from the inner Mission.
            _raidTypeLargeImage.gameObject.SetActive(mission.RaidMissionType == RaidMissionType.Large);
            _raidTypeEmergencyImage.gameObject.SetActive(mission.RaidMissionType == RaidMissionType.Emergency);
            _deckTypePhysicalImage.gameObject.SetActive(mission.Mission.BattleDeckType == BattleDeckType.PveOffense);
            _deckTypeBrainImage.gameObject.SetActive(mission.Mission.BattleDeckType == BattleDeckType.PveDefense);
            _deckTypeTotalImage.gameObject.SetActive(mission.Mission.BattleDeckType == BattleDeckType.PveTotal);
            _characterNameText.text = mission.Mission.Name;
            _messageText.text = mission.Mission.DisplayMessage;
            // The level is read from the user's mission instance, not from the mission definition.
            _levelText.text = "Lv." + mission.UserRaidMission.Level.ToString();
            _maxHpText.text = "/" + mission.MaxHp.ToString();
            _hpText.text = mission.Hp.ToString();
            // Both values are cast to float so the ratio is not cut off by integer division. For
            // example, 30 / 120 gives 0.25 and fills a quarter of the slider, where integer
            // division would give 0.
            _hpSlider.normalizedValue = (float)mission.Hp / (float)mission.MaxHp;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
