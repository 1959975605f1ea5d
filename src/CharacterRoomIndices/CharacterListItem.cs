/*
 * A character list entry that adds an unread-story badge. Show runs the base Show first and then
 * sets the badge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CharacterRoomIndices
{
    public class CharacterListItem : AbstractCharacterListItem
    {
        [SerializeField]
        private GameObject _unreadStoryCountObject = null;

        [SerializeField]
        private Text _unreadStoryCount = null;

        public void Show(Character character, int unreadStoryCount, System.Action onClick)
        {
            Show(character, onClick);
            SetUnreadStoryCount(unreadStoryCount);
        }

        public void SetUnreadStoryCount(int unreadStoryCount)
        {
            // A zero or negative count hides the badge and clears its text, so a reused item never
            // keeps an old number.
            if (unreadStoryCount > 0)
            {
                _unreadStoryCountObject.SetActive(true);
                _unreadStoryCount.text = unreadStoryCount.ToString();
            }
            else
            {
                _unreadStoryCountObject.SetActive(false);
                _unreadStoryCount.text = string.Empty;
            }
        }
    }
}
