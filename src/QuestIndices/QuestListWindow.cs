/*
 * Fills its own ScrollRect's content with one QuestListWindowItem per quest, highest OrderNum
 * first, after queuing the previous rows for destruction. Each row passes its quest to the submit
 * callback when clicked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
    [RequireComponent(typeof(ScrollRect))]
    [AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.QuestListWindow")]
    public class QuestListWindow : MonoBehaviour
    {
        [SerializeField] private GameObject _itemPrefab;

        private ScrollRect _scrollRect;
        /// <summary>
        /// Looks up the ScrollRect on first use and caches it; RequireComponent keeps one on this
        /// object.
        /// </summary>
        private ScrollRect ScrollRect => _scrollRect ?? (_scrollRect = GetComponent<ScrollRect>());

        private System.Collections.Generic.List<Quest> _quests;
        
        public void Show(System.Collections.Generic.List<Quest> quests, System.Action<Quest> onSubmittedCallback)
        {
            gameObject.SetActive(true);
            
            foreach (Transform child in ScrollRect.content)
            {
                Destroy(child.gameObject);
            }
            // OrderByDescending is a stable sort, so quests with equal OrderNum keep their input
            // order.
            foreach (var quest in quests.OrderByDescending(a => a.OrderNum))
            {
                var obj = Instantiate(_itemPrefab);
                obj.transform.SetParent(ScrollRect.content, false);
                var item = obj.GetComponent<QuestListWindowItem>();
                item.Show(quest, onSubmittedCallback);
            }
        }
    }
}
