/*
 * Square card cell for an album list: it wires optional tap and long-press actions, requests the
 * card's square frame image through the AsyncTextureLoader on the same object, and toggles a
 * selection icon and a party mark. Button, LongPress and the loader are each fetched with
 * GetComponent on first use and cached.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lorderix.Structures;

namespace Lorderix.Albums
{
    [RequireComponent(typeof(AsyncTextureLoader))]
    public class CardListItem : MonoBehaviour
    {
        private Button Button => _button ?? (_button = GetComponent<Button>());
        private Button _button;

        private LongPress LongPress => _longPress ?? (_longPress = GetComponent<LongPress>());
        private LongPress _longPress;

        [SerializeField] private Image _selectedIcon;
        [SerializeField] private GameObject _unjoinPartyCardMark;

        
        public void Show(UserAlbum album, Action onClickedItem, Action onLongPressedItem)
        {
            // Old listeners are removed before adding, so a recycled cell runs only the latest
            // actions; a null action leaves that gesture with no handler.
            Button.onClick.RemoveAllListeners();
            if (onClickedItem != null)
            {
                Button.onClick.AddListener(() => onClickedItem());
            }
            
            LongPress.onLongPress.RemoveAllListeners();
            if (onLongPressedItem != null)
            {
                LongPress.onLongPress.AddListener(() => onLongPressedItem());
            }
            
            SetImage(album);
        }

        public void SetImage(UserAlbum album)
        {
            this.AsyncTextureLoader.RequestedAsset = null;

            // 白枠を用意
            if (album == null)
            {
                // Without an album, the frame asset for index 0 is requested instead.
                this.AsyncTextureLoader.RequestedAsset = Card.GetSquareFrameImageAsset(0);
            }
            else
            {
                this.AsyncTextureLoader.RequestedAsset = album.SquareFrameImageAsset;
            }
        }

        private AsyncTextureLoader AsyncTextureLoader => _asyncTextureLoader ?? (_asyncTextureLoader = GetComponent<AsyncTextureLoader>());
        private AsyncTextureLoader _asyncTextureLoader;
        
        public void SetSelect(bool selected)
        {
            _selectedIcon.gameObject.SetActive(selected);
        }

        public void SetPartyJoinable(bool joinable)
        {
            _unjoinPartyCardMark.SetActive(joinable);
        }
    }
}
