/*
 * Fills one chapter row with its name, status count text, default image and the unlocked-unread
 * badge count.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API.Stories;

namespace Lorderix.StoryIndices
{
    public class ChapterListViewItem : MonoBehaviour
    {
        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _countsText;

        [SerializeField]
        private UnlockedUnreadIcon _unlockedUnreadIcon;

        [SerializeField]
        private AsyncTextureLoader _chapterImage;

        public void Show(Chapter chapter, StatusCountMap statusCountMap)
        {
            gameObject.SetActive(true);

            _title.text = chapter.Name;
            _countsText.text = statusCountMap.Text;
            _chapterImage.RequestedAsset = chapter.DefaultImageAsset;
            this._unlockedUnreadIcon.Show(statusCountMap.UnlockedAndUnreadCount);
        }
    }
}
