/*
 * Fills one supporter row with the friend's icon, nickname and contribution. The contribution is
 * shown as the label followed by the damage number, for example "貢献度 1200".
 */
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.RaidMissions
{
    public class SupportedFriendItem : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _userIcon;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _damageText;

        public void Show(ViewUser user, int damage)
        {
            gameObject.SetActive(true);
            _userIcon.RequestedAsset = user.IconAsset;
            _nameText.text = user.Nickname;
            _damageText.text = "貢献度 " + damage;
        }
    }
}
