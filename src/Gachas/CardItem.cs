/*
 * Fills one card row in a gacha's card list. It shows the card's square-frame image (never the
 * evolved or special variant), its name, three maximum stat values formatted with thousands
 * separators, and a pickup marker when the card is picked up.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lorderix;
using Lorderix.Structures;

namespace Lorderix.Gachas
{
    public class CardItem : MonoBehaviour
    {
        [SerializeField]
        AsyncTextureLoader _cardIcon;

        [SerializeField]
        Text _cardName;

        [SerializeField]
        Text _Physical;

        [SerializeField]
        Text _Intellect;

        [SerializeField]
        Text _Imagination;
        
        [SerializeField]
        GameObject _pickupObject;

        public void Show(ViewCardMaster card, bool pickedup)
        {
            _cardIcon.RequestedAsset = Card.GetSquareFrameImageAsset(card.Card.Id, evolved: false, special: false);
            _cardName.text = card.Card.Name;
            // The "#,0" format adds group separators and drops decimals, so 12345 becomes
            // "12,345".
            _Physical.text = card.MaxAtWithoutAdvantage.ToString("#,0");
            _Intellect.text = card.MaxDfWithoutAdvantage.ToString("#,0");
            _Imagination.text = card.MaxTotalWithoutAdvantage.ToString("#,0");
            _pickupObject.SetActive(pickedup);
        }
    }

}
