/*
 * Fills one list entry with a story's type name, display title and default image; the image loads
 * through the async texture loader once its requested asset is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Stories
{
    public class UnlockedStoryItem : MonoBehaviour
    {
        [SerializeField]
        private Text _type = null;
        [SerializeField]
        private Text _title = null;
        [SerializeField]
        private AsyncTextureLoader _storyImage = null;

        public void Show(Story _story)
        {

            _type.text = _story.Type.ToName();
            _title.text = _story.DisplayTitle;
            _storyImage.RequestedAsset = _story.DefaultImageAsset;
        }
    }
}
