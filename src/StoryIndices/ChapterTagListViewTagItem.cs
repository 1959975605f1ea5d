/*
 * Shows a tag header's name and activates it.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API.Stories;

namespace Lorderix.StoryIndices
{
    public class ChapterTagListViewTagItem : MonoBehaviour
    {

        [SerializeField]
        private Text _tagName;

        public void Show(string tagName)
        {
            this._tagName.text = tagName;
            gameObject.SetActive(true);
        }
    }
}
