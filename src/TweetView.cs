/*
 * Shows one tweet: its text, the author's profile image and, when present, a photo. Both images
 * load asynchronously through AssetManager web assets. Tapping the text or the photo opens its
 * stored link with Application.OpenURL, but only when that link is non-empty.
 */
using UnityEngine;
using UnityEngine.UI;
using GameKit;

namespace Lorderix
{
    public class TweetView : MonoBehaviour {

        [SerializeField] RawImage _icon;
        [SerializeField] Text _text;
        [SerializeField] RawImage _photo;

        string _URL;
        string _photoURL;

        public void Show(Tweet tweet)
        {
            _text.text = tweet.Text;
            _URL = tweet.URL;

            SingletonInstance<AssetManager>.SharedInstance.CreateWebAsset(tweet.ProfileImageURL)
                .GetMainAssetAsync<Texture2D>(texture =>
                {
                    _icon.texture = texture;
                    _icon.enabled = true;
                });

            // The photo stays hidden unless an image URL is given; the link it opens is stored
            // separately from the image URL.
            if (!string.IsNullOrEmpty(tweet.PhotoImageURL))
            {
                _photoURL = tweet.PhotoLinkURL;
                SingletonInstance<AssetManager>.SharedInstance.CreateWebAsset(tweet.PhotoImageURL)
                    .GetMainAssetAsync<Texture2D>(texture =>
                    {
                        _photo.texture = texture;
                        _photo.gameObject.SetActive(true);
                        var layout = _photo.GetComponent<LayoutElement>();
                        // The layout minimum is set to the texture's pixel size, so the photo is
                        // laid out at least that large.
                        layout.minWidth = texture.width;
                        layout.minHeight = texture.height;
                    });
            }
        }

        public void OnClickedText()
        {
            if (!string.IsNullOrEmpty(_URL))
            {
                Application.OpenURL(_URL);
            }
        }

        public void OnClickedPhoto()
        {
            if (!string.IsNullOrEmpty(_photoURL))
            {
                Application.OpenURL(_photoURL);
            }
        }
    }
}
