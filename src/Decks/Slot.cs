/*
 * Shows one deck slot: level as current over maximum, offense, defense and total power with group
 * separators, the card image loaded asynchronously, and a synchronize marker. SetCard is the
 * single entry point, and each call replaces the display and the click handler together.
 */
using System;
using GameKit;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Decks {
    [RequireComponent(typeof(AsyncTextureLoader))]
    public class Slot : MonoBehaviour {

        [SerializeField]
        private Button _button = null;
        [SerializeField]
        private Text _level = null;
        [SerializeField]
        private Text _at = null;
        [SerializeField]
        private Text _df = null;
        [SerializeField]
        private Text _atAndDf = null;
        [SerializeField]
        private AsyncTextureLoader _asyncTextureLoader = null;
        [SerializeField]
        private RawImage _cardImage = null;
        [SerializeField]
        private Texture _placeholderTexture = null;
        [SerializeField]
        private GameObject _synchronizeSkill = null;

        /// <summary>
        /// A null viewCard shows an empty slot. A null onClick leaves the slot unclickable, because
        /// old listeners are always removed first.
        /// </summary>
        public void SetCard(ViewCardBattle viewCard, bool synchronize, Action onClick) {
            _synchronizeSkill.SetActive(synchronize);
            if (viewCard == null) {
                _level.text = _at.text = _df.text = _atAndDf.text = string.Empty;
                // Clearing the requested asset drops the image for an empty slot.
                _asyncTextureLoader.RequestedAsset = null;
            } else {
                // Example: level 12 of a current maximum 40 reads "12/40".
                _level.text = viewCard.UserCard.Level.ToString() + "/" + viewCard.UserCard.CurrentMaxLevel.ToString();
                _at.text = viewCard.OffensePower.ToString("N0");
                _df.text = viewCard.DefensePower.ToString("N0");
                _atAndDf.text = viewCard.TotalPower.ToString("N0");
                _asyncTextureLoader.RequestedAsset = viewCard.RectImageAsset;
            }
            _button.onClick.RemoveAllListeners();
            if (onClick != null) {
                _button.onClick.AddListener(() => onClick());
            }
        }
    }
}
