/*
 * Fills one gacha's detail panel in a single Show call. It loads the thumbnail and sets the name,
 * description, period and end text, then hands the gacha and execute callback to both execute
 * buttons. The cards and web-description buttons are wired only when the gacha allows them, and
 * hidden otherwise. The amount text comes from the caller, not from the gacha.
 */
using Lorderix.Structures;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Gachas
{
    [AddComponentMenu("Scripts/Lorderix.Gachas/Gachas.PointGachaPanel")]
    public class PointGachaPanel : MonoBehaviour
    {
        [SerializeField]
        AsyncTextureLoader _eyeCatch;

        [SerializeField]
        Text _gachaName; 

        [SerializeField]
        Text _duration;

        [SerializeField]
        Text _endedAt;

        [SerializeField]
        HyphenationJpn _description;

        [SerializeField]
        Text _amountWithSuffix;

        [SerializeField]
        Button _cardsButton;

        [SerializeField]
        Button _descriptionButton;

        [SerializeField]
        ExecuteGachaButton _singleExecuteButton;

        [SerializeField]
        ExecuteGachaButton _multiExecuteButton;

        /// <summary>
        /// The cards-button lambda reads this field when clicked, so it always acts on the gacha
        /// from the latest Show.
        /// </summary>
        ViewGacha _gacha;

        public void Show
        (
            ViewGacha gacha,
            string executeSourceAmountWithSuffix,
            ExecuteGachaButton.OnClicked onClickedExecuteButton,
            Action<int> onClickedCardsButton,
            Action<int> onClickedDescriptionButton
        )
        {
            _gacha = gacha;
            _eyeCatch.RequestedAsset = Gacha.GetThumbnailImageAsset(_gacha.ImageAssetCode);
            _gachaName.text = _gacha.Gacha.Name;
            _description.Text = _gacha.Description;
            // The duration row appears only for limited-period gachas, but the end text is set
            // either way.
            _duration.gameObject.SetActive(_gacha.Gacha.LimitedPeriod);
            _endedAt.text = _gacha.Gacha.EndedAtText;
            _singleExecuteButton.ShowSingleButton(gacha, onClickedExecuteButton);
            _multiExecuteButton.ShowMultiButton(gacha, onClickedExecuteButton);

            // Listeners are cleared before adding, so repeated Show calls leave one handler. When
            // hidden, the old listener stays attached to an inactive button.
            if (_gacha.Gacha.GachaCardsArePublic)
            {
                _cardsButton.gameObject.SetActive(true);
                _cardsButton.onClick.RemoveAllListeners();
                _cardsButton.onClick.AddListener(() => onClickedCardsButton(_gacha.Gacha.Id));
            }
            else
            {
                _cardsButton.gameObject.SetActive(false);
            }

            // This lambda captures the gacha parameter, not the field, so it keeps the gacha
            // passed to this call.
            if (gacha.Gacha.HasWebDescription)
            {
                _descriptionButton.gameObject.SetActive(true);
                _descriptionButton.onClick.RemoveAllListeners();
                _descriptionButton.onClick.AddListener(() => onClickedDescriptionButton(gacha.Gacha.Id));
            }
            else
            {
                _descriptionButton.gameObject.SetActive(false);
            }

            _amountWithSuffix.text = executeSourceAmountWithSuffix;
        }
    }
}
