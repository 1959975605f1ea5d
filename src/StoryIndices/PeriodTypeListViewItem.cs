/*
 * Fills one period-type row: it activates the row, shows the period name and the status map's
 * count text, and passes the unlocked-but-unread count to the badge, which hides itself at zero.
 */
using Lorderix.API.Stories;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    public class PeriodTypeListViewItem : MonoBehaviour
    {
        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _countsText;

        [SerializeField]
        private UnlockedUnreadIcon _unlockUnreadIcon;

        public void Show(StoryPeriodType periodType, StatusCountMap statusCountMap)
        {
            gameObject.SetActive(true);
            _title.text = periodType.Name;
            _countsText.text = statusCountMap.Text;
            _unlockUnreadIcon.Show(statusCountMap.UnlockedAndUnreadCount);
        }
    }
}
