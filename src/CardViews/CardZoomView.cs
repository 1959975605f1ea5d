/*
 * Shows a full-size, frameless card image chosen by card id and the two flags, and hides itself
 * when the close button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CardViews
{
    public class CardZoomView : MonoBehaviour
    {
        [SerializeField] private AsyncTextureLoader _image;
        [SerializeField] private Button _closeButton;

        public void Show(int cardId, bool evoled, bool special)
        {
            _image.RequestedAsset = Card.GetFullsizeNoFrameImageAsset(cardId, evoled, special);
            // Clearing listeners first stops repeated Show calls from registering Hide more than
            // once.
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(Hide);

            gameObject.SetActive(true);
        }

        private void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
