/*
 * Lists ticket gachas and shows the selected one in detail. Show builds one item per gacha with
 * tickets, newest start first, and selects the first item built. Clicking an item calls
 * SwitchCurrentPanel, which moves the highlight and refills the banner, buttons, name and
 * description. SwitchCurrentPanel reads the item dictionary and _currentGacha, so an item must
 * exist before its gacha is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Gachas
{
    [AddComponentMenu("Scripts/Lorderix.Gachas/Gachas.TicketGachaPanel")]
    public class TicketGachaPanel : MonoBehaviour
    {
        [SerializeField]
        GameObject _itemPrefab;

        [SerializeField]
        ScrollRect _scrollRect;

        [SerializeField]
        AsyncTextureLoader _banner;

        [SerializeField]
        Text _gachaName;

        [SerializeField]
        HyphenationJpn _description;

        [SerializeField]
        ExecuteGachaButton _singleExecuteButton;

        [SerializeField]
        ExecuteGachaButton _multiExecuteButton;

        /// <summary>
        /// Keyed by gacha Id; Add throws if an Id appears twice.
        /// </summary>
        Dictionary<int, TicketGachaItem> _ticketGachaItems = new Dictionary<int, TicketGachaItem>();

        ViewGacha _currentGacha;

        /// <summary>
        /// Holds every gacha given to Show, including those with zero tickets, for lookup by Id.
        /// </summary>
        List<ViewGacha> _gachas;

        ExecuteGachaButton.OnClicked _onClickedExecuteButton;

        Action<int> _onClickedShowGachaBallsButton;

        public void Show
        (
            IEnumerable<ViewGacha> gachas,
            ExecuteGachaButton.OnClicked onClickedExecuteButton,
            Action<int> onClickedShowGachaBallsButton
        )
        {
            _gachas = new List<ViewGacha>(gachas);
            _onClickedExecuteButton = onClickedExecuteButton;
            _onClickedShowGachaBallsButton = onClickedShowGachaBallsButton;

            // Sorted by newest BeganAt first, so the newest gacha with tickets becomes the initial
            // selection.
            var sortedGachas = gachas.OrderByDescending(a => a.Gacha.BeganAt);
            foreach (var gacha in sortedGachas)
            {
                // Gachas with no tickets get no list item.
                if (gacha.TicketAmount == 0)
                {
                    continue;
                }

                var item = Instantiate(_itemPrefab);
                item.transform.SetParent(_scrollRect.content, false);
                var ticketGachaItem = item.GetComponent<TicketGachaItem>();
                // Copied to a local so each click lambda passes its own item's Id.
                var tmp = gacha.Gacha.Id;
                ticketGachaItem.Show(gacha.Gacha.Name, gacha.Gacha.EndedAtText, gacha.TicketAmount, () => SwitchCurrentPanel(tmp));
                _ticketGachaItems.Add(gacha.Gacha.Id, ticketGachaItem);

                // If no gacha has tickets, nothing is selected and _currentGacha stays null.
                if (_currentGacha == null)
                {
                    SwitchCurrentPanel(gacha.Gacha.Id);
                }
            }
        }

        private void SwitchCurrentPanel(int id)
        {
            // The previous highlight is cleared first, so only one item looks selected.
            if (_currentGacha != null)
            {
                _ticketGachaItems[_currentGacha.Gacha.Id].SetCurrent(false);
            }

            // First throws if the Id is absent. Ids come only from items built from _gachas.
            _currentGacha = _gachas.First(a => a.Gacha.Id == id);

            _ticketGachaItems[id].SetCurrent(true);
            _banner.RequestedAsset = _currentGacha.Gacha.BannerImageAsset;
            _singleExecuteButton.ShowSingleButton(_currentGacha, _onClickedExecuteButton);
            _multiExecuteButton.ShowMultiButton(_currentGacha, _onClickedExecuteButton);
            _gachaName.text = _currentGacha.Gacha.Name;
            _description.Text = _currentGacha.Description;
        }

        public void OnClickedCardsButton()
        {
            // Reports the Id of the gacha currently shown in the detail area.
            _onClickedShowGachaBallsButton(_currentGacha.Gacha.Id);
        }

        public void OnClickedDescriptionButton()
        {
            Debug.Log("WIP");
        }
    }
}
