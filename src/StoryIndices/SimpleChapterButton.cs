/*
 * Activates a chapter button and shows the chapter's name on it; it binds no click handling and
 * keeps no other state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    /// <summary>
    /// 章ボタン.
    /// </summary>
    public class SimpleChapterButton : MonoBehaviour
    {
        [SerializeField]
        private Text _chapterName;

        /// <summary>
        /// 表示設定.
        /// </summary>
        /// <param name="chapter">章.</param>
        public void Show(Chapter chapter)
        {
            gameObject.SetActive(true);
            _chapterName.text = chapter.Name;
        }
    }
}
