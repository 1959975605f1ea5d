/*
 * Sets a chapter row's label and makes its button invoke the given action, replacing any earlier
 * listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API.Stories;

namespace Lorderix.StoryIndices
{
    public class ChapterTagListViewItem : MonoBehaviour
    {

        [SerializeField]
        private Text _tagName;

        [SerializeField]
        private Button _button;

        public void Show(string storyName, Action onClick)
        {
            this._tagName.text = storyName;
            this._button.onClick.RemoveAllListeners();
            // A null action leaves the button with no handler.
            if (onClick != null)
            {
                this._button.onClick.AddListener(() => onClick());
            }
            gameObject.SetActive(true);
        }
    }
}
