/*
 * Shows the item by activating its GameObject; it writes nothing to its text field.
 */
using Lorderix.API.Stories;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    public class TopViewItem : MonoBehaviour
    {
        [SerializeField]
        private Text _text;

        public void Show(StoryType storyType)
        {
            gameObject.SetActive(true);
        }
    }
}
