/*
 * Shows one obtained card in a gacha result. It requests the card image, toggles the new, album
 * and limit-break markers, and rebinds the tap and long-press handlers so each Show replaces the
 * callbacks from an earlier one. LoadedImageAsset lets a container poll whether the image has
 * arrived.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Lorderix;
using Lorderix.Cards;

namespace Lorderix.Gachas
{
    public class CardResultItem : MonoBehaviour
    {
        [SerializeField]
        AsyncTextureLoader _cardImage;

        [SerializeField]
        Image _newIcon;

        [SerializeField]
        Image _albumIcon;

        [SerializeField]
        Button _button;

        [SerializeField]
        LongPress _longPress;

        [SerializeField]
        GameObject _limitBreakIcon;

        [SerializeField]
        Text _limitBreakCount;


        /// <summary>
        /// カードの取得結果表示
        /// </summary>
        /// <param name="cardId"> カードID </param>
        /// <param name="newCard"> 新規カードかどうか </param>
        /// <param name="albumCard"> アルバムかどうか </param>
        /// <param name="limitBreak"> 限界突破数 </param>
        /// <param name="onClick"> クリック </param>
        /// <param name="onLongPress"> 長押し時 </param>
        public void Show(int cardId, bool newCard, bool albumCard, int limitBreak, bool special, Action onClick, Action onLongPress)
        {
            // The special flag picks the special image variant. The evolved variant is never
            // requested here.
            _cardImage.RequestedAsset = Card.GetSquareFrameImageAsset(cardId, evolved: false, special: special);

            _newIcon.gameObject.SetActive(newCard);

            _albumIcon.gameObject.SetActive(albumCard);

            // The limit-break icon appears only for a count above zero. For example, 0 hides it
            // and 3 shows it.
            _limitBreakIcon.SetActive(limitBreak > 0);

            // The count text is written even when the icon is hidden, so a count of 0 still sets
            // "×0".
            _limitBreakCount.text = "×" + limitBreak.ToString();

            // Clearing first means reusing the same item keeps only the latest onClick handler.
            // The long-press event below is cleared the same way.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => 
            {
                onClick();
            });

            _longPress.onLongPress.RemoveAllListeners();
            _longPress.onLongPress.AddListener(() => 
            {
                onLongPress();
            });
        }

        /// <summary>
        /// True once the loader has produced a non-null ImageAsset. CardResultPanel combines this
        /// across all of its items.
        /// </summary>
        public bool LoadedImageAsset { get { return _cardImage.ImageAsset != null; } }
    }

}
