/*
 * Badge for the unlocked-but-unread count: hidden at zero or below and capped at "99+", e.g. 150
 * shows 99+ and 7 shows 7.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    public class UnlockedUnreadIcon : MonoBehaviour
    {
        [SerializeField]
        private Text _countText;

        public void Show(int unlockedUnreadValue)
        {
            gameObject.SetActive(unlockedUnreadValue > 0);
            _countText.text = unlockedUnreadValue > 99 ? "99+" : unlockedUnreadValue.ToString();
        }
    }
}
