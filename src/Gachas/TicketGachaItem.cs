/*
 * One entry in the ticket gacha list. It shows the title in both normal and selected styles, along
 * with the end time and the ticket count. Clicks go to the owner, which toggles the highlight
 * through SetCurrent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Gachas
{
    public class TicketGachaItem : MonoBehaviour
    {
        [SerializeField]
        Image _selectedBackGround;

        [SerializeField]
        Image _backGround;

        [SerializeField]
        Text _title;

        [SerializeField]
        Text _selectedTitle;

        [SerializeField]
        Image _durationFrame;

        [SerializeField]
        Text _endedAt;

        [SerializeField]
        Text _credit;

        [SerializeField]
        Button _button;

        public void Show(string title, string endedAt, int ticketAmount, Action onClick)
        {
            _title.text = title;
            _selectedTitle.text = title;
            // The duration frame appears only when there is end text; null or empty hides it.
            _durationFrame.gameObject.SetActive(!string.IsNullOrEmpty(endedAt));
            _endedAt.text = endedAt;
            _credit.text = ticketAmount.ToString() + "枚";
            // Show resets the entry to the unselected look, so the owner must call
            // SetCurrent(true) afterwards to highlight it.
            _selectedBackGround.gameObject.SetActive(false);
            _backGround.gameObject.SetActive(true);
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => onClick());
        }

        public void SetCurrent(bool current)
        {
            // Exactly one of the two backgrounds is active at a time.
            _selectedBackGround.gameObject.SetActive(current);
            _backGround.gameObject.SetActive(!current);
        }
    }
}
