/*
 * Lists the friends who helped in a raid, with their damage. It clears the old rows, shows the
 * empty text when the map is empty, and creates one SupportedFriendItem per entry.
 */
using Lorderix.Structures;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.RaidMissions
{
    public class SupportedFriendsView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _itemPrefab;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private Text _emptyText;

        public void Show(Dictionary<ViewUser, int> userDamageMaps)
        {
            // Destroy is deferred to the end of the frame, so it is safe to enumerate the content
            // while the old rows are being removed.
            foreach (Transform child in _scrollRect.content)
            {
                Destroy(child.gameObject);
            }
            gameObject.SetActive(true);
            _emptyText.gameObject.SetActive(!userDamageMaps.Any());
            // Rows follow the dictionary's enumeration order, and no sorting by damage is applied.
            foreach (var userDamageMap in userDamageMaps)
            {
                var obj = GameObject.Instantiate(_itemPrefab);
                obj.transform.SetParent(_scrollRect.content, false);
                var item = obj.GetComponent<SupportedFriendItem>();
                item.Show(userDamageMap.Key, userDamageMap.Value);
            }
        }

        public void Hide()
        {
            // The empty text is hidden on Hide, and Show sets it again from the map.
            _emptyText.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
