/*
 * Shows one card row with its square icon, its name and three max stats formatted with thousands
 * separators, and wires the detail button to report this card.
 */
using System;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.EventLimitedCardLists
{
	public class LimitedCardListItem : MonoBehaviour
	{
		[SerializeField] private AsyncTextureLoader _cardIcon;
		[SerializeField] private Text _cardName;
		[SerializeField] private Text _Physical;
		[SerializeField] private Text _Intellect;
		[SerializeField] private Text _Imagination;
		[SerializeField] private Button _detailButton;

		public void Show(ViewCardMaster card, Action<ViewCardMaster> onCickedCallback)
		{
			_cardIcon.RequestedAsset = Card.GetSquareFrameImageAsset(card.Card.Id, false);
			_cardName.text = card.Card.Name;
			_Physical.text = card.MaxAtWithoutAdvantage.ToString("#,0");
			_Intellect.text = card.MaxDfWithoutAdvantage.ToString("#,0");
			_Imagination.text = card.MaxTotalWithoutAdvantage.ToString("#,0");
            
			// Clearing the listeners first means a reused row calls back once, for its newest
			// card, instead of once for every card it has shown.
			_detailButton.onClick.RemoveAllListeners();
			_detailButton.onClick.AddListener(() => { onCickedCallback(card); });
		}
	}
}
