/*
 * Shows a card's description page: text, the count of copies still needed to become special, voice
 * buttons, and up to four image variants the player can switch between. Show rebuilds the variant
 * list and selects variant 0. OnClickedImageChaneButton switches variants through SetCurrentImege.
 * The image and zoom buttons open the zoom view with whichever variant is current when they are
 * clicked.
 */
using System.Collections.Generic;
using GameKit;
using Lorderix.API.Cards;
using Lorderix.Structures;
using Lorderix.Tutorials;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CardViews
{
    public class CardDescriptionView : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _image;

        [SerializeField]
        private Text _description;

        [SerializeField]
        private Text _comment;

        [SerializeField]
        private Image _remainingCountToSpecialImage;

        [SerializeField]
        private Text _remainingCountToSpecialText;

        [SerializeField]
        private Button[] _voiceButtons;

        [SerializeField]
        private Button[] _imageChangeOffButtons;

        [SerializeField]
        private Button _ZoomButton;

        [SerializeField]
        private CardZoomView _cardZoomView;

        public void Show(ViewAlbum viewAlbum, GetVoicesResponse response)
        {
            // The image is cleared first; SetCurrentImege(0) below requests the real asset.
            _image.RequestedAsset = null;
            _description.text = viewAlbum.ViewCardMaster.Card.Description;

            // The counter is hidden when the card is not owned or is already special.
            if (viewAlbum.ViewCard == null || viewAlbum.ViewCard.UserCard.Special)
            {
                _remainingCountToSpecialImage.gameObject.SetActive(false);
            }
            else
            {
                _remainingCountToSpecialImage.gameObject.SetActive(true);
                // With a required count of 5 and 2 copies owned, the text shows 3 followed by the
                // count suffix.
                int remainingCount = ServerConsts.RequireCardCountToBeSpecial - viewAlbum.ViewCard.UserCard.Count;
                _remainingCountToSpecialText.text = remainingCount + "枚";
            }

            _cardId = viewAlbum.ViewCardMaster.Card.Id;
            // Each button maps to the voice at the same index; buttons past the end of the voice
            // list are hidden.
            for (int i = 0; i < _voiceButtons.Length; i++)
            {
                var button = _voiceButtons[i];
                if (i >= response.Voices.Count)
                {
                    button.gameObject.SetActive(false);
                    continue;
                }
                var voice = response.Voices[i];
                if (response.VoiceStatusMap[voice.Id] == CharacterRooms.PlayableVoiceStatus.Locked)
                {
                    // A locked voice leaves its button visible but not clickable.
                    button.interactable = false;
                    continue;
                }
                button.interactable = true;
                // Listeners are cleared first so repeated Show calls do not stack handlers; voice
                // is declared inside the loop, so each listener plays its own voice.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => {
                    CommonAudioPlayer.PlayVoiceAsync(voice.VoiceAsset, 1f);
                });
            }

            // Variants are stored in a fixed order that matches the switch buttons: base, evolved,
            // special, then evolved and special. The base is always enabled. Both evolved variants
            // add the usage-point-max comment on a new line when that flag is set.
            _displayImageInfo.Clear();
            _displayImageInfo.Add(new DisplayImageInfo() { Enabled = true, Evolved = false, Special = false, Comment = viewAlbum.ViewCardMaster.Card.DefaultComment });
            _displayImageInfo.Add(new DisplayImageInfo() { Enabled = viewAlbum.UserAlbum.Evolved, Evolved = true, Special = false, Comment = viewAlbum.ViewCardMaster.Card.EvolvedComment + (viewAlbum.UserAlbum.UsagePtMax ? "\n" + viewAlbum.ViewCardMaster.Card.UsagePtMaxComment : string.Empty) });
            _displayImageInfo.Add(new DisplayImageInfo() { Enabled = viewAlbum.UserAlbum.Special, Evolved = false, Special = true, Comment = viewAlbum.ViewCardMaster.Card.DefaultComment});
            _displayImageInfo.Add(new DisplayImageInfo() { Enabled = viewAlbum.UserAlbum.EvolvedAndSpecial, Evolved = true, Special = true, Comment = viewAlbum.ViewCardMaster.Card.EvolvedComment + (viewAlbum.UserAlbum.UsagePtMax ? "\n" + viewAlbum.ViewCardMaster.Card.UsagePtMaxComment : string.Empty) });

            for (int i = 0; i < _imageChangeOffButtons.Length; i++)
            {
                _imageChangeOffButtons[i].interactable = _displayImageInfo[i].Enabled;
            }

            // Variant 0 is always enabled, so this always sets a current variant before the zoom
            // listeners can read it.
            SetCurrentImege(0);

            var imageButton = _image.gameObject.GetComponent<Button>();
            imageButton.onClick.RemoveAllListeners();
            imageButton.onClick.AddListener(() => {
                _cardZoomView.Show(_cardId, _currentDisplayImageInfo.Evolved, _currentDisplayImageInfo.Special);
            });
            _ZoomButton.onClick.RemoveAllListeners();
            _ZoomButton.onClick.AddListener(() => {
                _cardZoomView.Show(_cardId, _currentDisplayImageInfo.Evolved, _currentDisplayImageInfo.Special);
            });

            gameObject.SetActive(true);
        }

        public void OnClickedImageChaneButton(int index)
        {
            SetCurrentImege(index);
        }

        private void SetCurrentImege(int index)
        {
            // A disabled index is ignored, and the current image, comment and buttons stay
            // unchanged.
            if (_displayImageInfo[index].Enabled)
            {
                _currentDisplayImageInfo = _displayImageInfo[index];
                _image.RequestedAsset = Card.GetHalfsizeFrameImageAsset(_cardId, _currentDisplayImageInfo.Evolved, _currentDisplayImageInfo.Special);
                _comment.text = _currentDisplayImageInfo.Comment;
                for (int i = 0; i < _imageChangeOffButtons.Length; i++)
                {
                    // The switch button for the variant being shown is hidden, and the others are
                    // shown.
                    _imageChangeOffButtons[i].gameObject.SetActive(index != i);
                }
            }
        }

        private int _cardId;
        private DisplayImageInfo _currentDisplayImageInfo;
        private List<DisplayImageInfo> _displayImageInfo = new List<DisplayImageInfo>(4);

        private class DisplayImageInfo
        {
            public bool Enabled { get; set; }
            public bool Evolved { get; set; }
            public bool Special { get; set; }
            public string Comment { get; set; }
        }
    }
}
