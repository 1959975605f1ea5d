/*
 * Fills a cast entry either with one character's small image and name, or with a "others" summary
 * giving a count. In the summary form the image is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorderix;
using Lorderix.API.Stories;
using System.Text;

namespace Lorderix.StoryIndices
{
    public class ActressCharacter : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _image;

        [SerializeField]
        private Text _name;

        [SerializeField]
        private Text _otherActresses;

        public void ShowActress(int characterId, string name)
        {
            this._image.RequestedAsset = Character.GetSmallImageAsset(characterId);
            // Clears the summary text left by an earlier ShowActresses.
            this._otherActresses.text = string.Empty;
            this._name.text = name;
            this.gameObject.SetActive(true);
        }

        public void ShowActresses(int number)
        {
            this._image.gameObject.SetActive(false);

            // Builds two lines: "その他", then the count with a suffix, e.g. 4 becomes "4名".
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("その他");
            builder.Append(number + "名");

            this._otherActresses.text = builder.ToString();
            this._name.text = string.Empty;
            this.gameObject.SetActive(true);
        }
    }
}
