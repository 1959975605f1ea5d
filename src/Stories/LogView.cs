/*
 * Talk log popup: Show creates one LogItem per entry under the scroll content and scrolls to the
 * end; OnDisable destroys every row, so each Show builds the list afresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Lorderix.Stories
{
    public class LogView:MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GameObject _logItemPrefab;

        public void Show(List<StoryView.TalkLog> talkLogs)
        {
            gameObject.SetActive(true);
            foreach(var talkLog in talkLogs)
            {
                var obj = Instantiate(_logItemPrefab);
                obj.transform.SetParent(_scrollRect.content, false);
                var item = obj.GetComponent<LogItem>();
                item.Show(talkLog.spearker, talkLog.message);
            }
            // A vertical normalized position of 0 is the bottom, where the last appended and
            // newest entry sits.
            _scrollRect.verticalNormalizedPosition = 0;
        }

        void OnDisable()
        {
            foreach (Transform child in _scrollRect.content)
            {
                // Rows are cleared on close so reopening does not duplicate entries.
                Destroy(child.gameObject);
            }
        }

        public void OnCanceled()
        {
            gameObject.SetActive(false);
        }
    }  
}
