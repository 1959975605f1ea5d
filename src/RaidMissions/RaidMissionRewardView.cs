/*
 * Shows the raid mission reward list. It creates one RewardContentItem for each ViewContent, or
 * shows the empty text for a null or empty list.
 */
using Lorderix.Structures;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.RaidMissions
{
    public class RaidMissionRewardView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _itemPrefab;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private Text _emptyText;

        public void Show(List<ViewContent> contents)
        {
            gameObject.SetActive(true);
            // A null list is treated the same as an empty one. The method returns before creating
            // any rows.
            if (contents == null || !contents.Any())
            {
                _emptyText.gameObject.SetActive(true);
                return;
            }
            // Existing rows in the scroll content are not cleared here. New rows are added after
            // them.
            foreach (var content in contents)
            {
                var obj = GameObject.Instantiate(_itemPrefab);
                obj.transform.SetParent(_scrollRect.content, false);
                var item = obj.GetComponent<RewardContentItem>();
                item.Show(content);
            }
        }

        public void Hide()
        {
            // The empty text is reset here, so a later non-empty Show does not leave it visible.
            _emptyText.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
