/*
 * Adds a currency icon to the base draw button. After the base class has set up the single or
 * multi button, exactly one of three icons is made visible: ticket for ticket gachas, credit for
 * credit cost, and the gacha-point icon for any other cost type. The tutorial always shows the
 * credit icon.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using GameKit;
using Lorderix.Structures;

namespace Lorderix.Gachas
{
    public class ExecuteGachaByTicketOrCostButton : ExecuteGachaButton
    {
        [SerializeField]
        private Image _creditIcon;

        [SerializeField]
        private Image _gachaPtIcon;

        [SerializeField]
        private Image _ticketIcon;


        /// <summary>
        /// ガチャ1回ひく表示。
        /// </summary>
        /// <param name="gacha">ビューガチャ</param>
        public override void ShowSingleButton(ViewGacha gacha, OnClicked onClicked)
        {
            base.ShowSingleButton(gacha, onClicked);
            SetIcon(gacha);
        }


        /// <summary>
        /// ガチャ複数回ひく表示。
        /// </summary>
        /// <param name="gacha">ビューガチャ</param>
        public override void ShowMultiButton(ViewGacha gacha, OnClicked onClicked)
        {
            // The icon is set even when the base method has hidden the button.
            base.ShowMultiButton(gacha, onClicked);
            SetIcon(gacha);
        }

        private void SetIcon(ViewGacha gacha)
        {
            if(gacha.ByTicket)
            {
                _ticketIcon.gameObject.SetActive(true);
                _creditIcon.gameObject.SetActive(false);
                _gachaPtIcon.gameObject.SetActive(false);
            }
            else
            {
                if (gacha.Gacha.CostType == GachaCostType.Credit)
                {
                    _ticketIcon.gameObject.SetActive(false);
                    _creditIcon.gameObject.SetActive(true);
                    _gachaPtIcon.gameObject.SetActive(false);
                }
                else
                {
                    _ticketIcon.gameObject.SetActive(false);
                    _creditIcon.gameObject.SetActive(false);
                    _gachaPtIcon.gameObject.SetActive(true);
                }
            }

            // The tutorial check runs last, so it replaces any icon chosen above with the credit
            // icon.
            var user = SingletonInstance<UserService>.SharedInstance.User;
            if(user.GameStatus.IsTutorial())
            {
                _ticketIcon.gameObject.SetActive(false);
                _creditIcon.gameObject.SetActive(true);
                _gachaPtIcon.gameObject.SetActive(false);
            }
        }
    }
}
