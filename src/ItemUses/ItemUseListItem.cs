/*
 * Fills one row of the item-use list, either for an inventory item or for the diamond currency.
 * SetItem shows the item's image, name, owned count, description and remaining time. Its use
 * button calls back with the item and the user's item record. SetCredit shows the currency row and
 * picks one of two buttons. If the balance reaches the smallest allowed amount, the use button
 * calls back with the candidate amounts. Otherwise the purchase button opens the purchase screen
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.ItemUses
{
    /// <summary>
    /// アイテム 使用画面の一覧に表示される1要素の処理を担うクラス
    /// </summary>
    public class ItemUseListItem : MonoBehaviour
    {
        #region Serialized Fields

        /// <summary>
        /// アイテムの画像(AsyncImageLoader)
        /// </summary>
        [SerializeField]
        private AsyncImageLoader _itemImage;

        /// <summary>
        /// アイテム名
        /// </summary>
        [SerializeField]
        private Text _name;

        /// <summary>
        /// アイテム数量
        /// </summary>
        [SerializeField]
        private Text _amount;

        /// <summary>
        /// アイテム説明
        /// </summary>
        [SerializeField]
        private Text _description;

        /// <summary>
        /// 有効期限
        /// </summary>
        [SerializeField]
        private Text _expireAt;

        /// <summary>
        /// 使用ボタン
        /// </summary>
        [SerializeField]
        private Button _useButton;

        /// <summary>
        /// 購入ボタン
        /// </summary>
        [SerializeField]
        private Button _purchaseButton;
        #endregion

        #region Method

        /// <summary>
        /// 要素の見た目を設定して表示する
        /// </summary>
        /// <param name="item">アイテム</param>
        /// <param name="userItem">ユーザーアイテム</param>
        /// <param name="maxUsableAmount">アイテムの最大使用数</param>
        /// <param name="onClickedItem">アイテムの使用ボタン押下時の処理</param>
        public void SetItem(Item item, UserItem userItem, int maxUsableAmount, OnClickedItem onClickedItem)
        {
            _itemImage.RequestedAsset = item.FrameImageAsset;
            _name.text = item.Name;
            // The count and the localized suffix are concatenated, so 3 owned reads as "3"
            // followed by the suffix text.
            _amount.text = userItem.Amount + Localization.Get("ItemCountSuffix");
            _description.text = item.Description;
            if (userItem.HasExpireAt)
            {
                // The remaining time is the expiry minus the local current time. The approximate
                // formatter turns that span into the displayed text.
                var expireAt = userItem.ExpireAt - DateTime.Now;
                _expireAt.text =Localization.Get("Item.ExpireAt") + AppLocalization.LocalizedApproximateTimeSpan(expireAt);
            }
            else
            {
                // Clearing the text keeps a reused row from showing an expiry left over from an
                // earlier call.
                _expireAt.text = string.Empty;
            }

            // Existing listeners are removed first, so calling SetItem again on the same row
            // leaves one handler instead of stacking several.
            _useButton.onClick.RemoveAllListeners();
            _useButton.onClick.AddListener(() => onClickedItem(item, userItem));

            // The button stays visible but cannot be pressed when the usable maximum is zero or
            // less.
            _useButton.interactable = maxUsableAmount > 0;
        }

        /// <summary>
        /// コイン の 使用ボタン押下時の処理を制御するコールバック。
        /// </summary>
        /// <param name="usableCreditAmounts">使用数の候補</param>
        public delegate void OnClickedCredit(List<int> usableCreditAmounts);

        /// <summary>
        /// 要素の見た目を設定して表示する
        /// </summary>
        /// <param name="amount">ユーザーが所持しているコイン</param>
        /// <param name="usableAmounts">選択できるコインの使用数</param>
        /// <param name="description">説明文</param>
        /// <param name="onClicked">使用ボタン押下時の処理</param>
        public void SetCredit(int amount, List<int> usableAmounts, string description, OnClickedCredit onClicked)
        {
            _itemImage.RequestedAsset = Coin.GetFrameImageAsset;
            _name.text = "キミサキダイヤ";
            _amount.text = amount + Localization.Get("ItemCountSuffix");
            _description.text = description;
            _expireAt.text = string.Empty;
            // Min() throws on an empty list, so at least one candidate is required. For example,
            // with a balance of 30 and candidates {50, 100}, the smallest is 50, 30 < 50, and the
            // purchase button is shown instead.
            if (amount >= usableAmounts.Min())
            {
                _useButton.gameObject.SetActive(true);
                _useButton.onClick.RemoveAllListeners();
                _useButton.onClick.AddListener(() => onClicked(usableAmounts));
                _purchaseButton.gameObject.SetActive(false);
            }
            else
            {
                _useButton.gameObject.SetActive(false);
                _purchaseButton.gameObject.SetActive(true);
                _purchaseButton.onClick.RemoveAllListeners();
                // The purchase controller is opened with a null argument. The row does not wait
                // for or handle the result.
                _purchaseButton.onClick.AddListener(() => AppApplication.SwitchController<PurchaseController>(null));
            }
        }

        /// <summary>
        /// アイテム の 使用ボタン押下時の処理を制御するコールバック。
        /// </summary>
        /// <param name="item">アイテム</param>
        /// <param name="userItem">ユーザーアイテム</param>
        public delegate void OnClickedItem(Item item, UserItem userItem);

        #endregion
    }
}
