/*
 * Builds the item-use screen and carries a selection through to the caller. Show creates one row
 * per owned item, plus a currency row when there is a balance and candidate amounts. It stores the
 * callbacks and the per-item maximums in fields, because row clicks arrive later. A click either
 * confirms a fixed amount at once or opens the count-selection view, which then confirms the
 * chosen amount. The amount reaches the stored callback only when the user answers yes in a
 * ModalDialog.
 */
using System;
using System.Collections.Generic;
using GameKit;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.ItemUses
{
    /// <summary>
    /// アイテム 使用画面のロジックを担うクラス
    /// </summary>
    public class ItemUseListView : MonoBehaviour
    {
        #region Serialized Fields
        
        /// <summary>
        /// アイテムの使用数選択画面
        /// </summary>
        [SerializeField]
        private ItemUseCountSelectView _itemUseCountSelectView;
        
        /// <summary>
        /// 画面一覧の1要素のオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _itemListItemPrefab;

        /// <summary>
        /// 一覧のスクロールビュー
        /// </summary>
        [SerializeField]
        private ScrollRect _scrollRect;

        /// <summary>
        /// 見出し
        /// </summary>
        [SerializeField]
        private Text _caption;

        /// <summary>
        /// コイン および 使用アイテムが存在しなかった場合の文字列
        /// </summary>
        [SerializeField]
        private GameObject _emptyTextObject;
        #endregion

        #region  Fields

        /// <summary>
        /// 画面に表示している要素のリスト
        /// </summary>
        private readonly List<ItemUseListItem> _itemListItems = new List<ItemUseListItem>();
        
        /// <summary>
        /// アイテムの最大使用数 1:1 MAP
        /// </summary>
        private Dictionary<Item, int> _itemMaxUsableAmountMap;
        
        /// <summary>
        /// ユーザーが保持しているコインの数
        /// </summary>
        private int _creditAmount;

        /// <summary>
        /// コイン 使用ボタン押下時の説明文
        /// </summary>
        private string _creditDescription = string.Empty;

        /// <summary>
        /// アイテム 使用ボタン押下時の処理を制御するコールバック
        /// </summary>
        private Action<Item, int> _onSubmittedItemAmount;
        
        /// <summary>
        /// 選択したコインの数を呼び出し元へ伝えるためのコールバック
        /// </summary>
        private Action<int> _onSubmittedCreditAmount;
        #endregion

        #region Methods
        
        /// <summary>
        /// アイテム 使用画面の表示を開始する
        /// </summary>
        /// <param name="caption">見出し</param>
        /// <param name="itemMap">アイテム → ユーザーアイテム の MAP</param>
        /// <param name="itemMaxUsableAmountMap">アイテム → アイテムの最大使用数 の MAP</param>
        /// <param name="usableCreditAmounts">選択できるコインの使用数</param>
        /// <param name="creditDescription">コイン 使用ボタン押下時の説明文</param>
        /// <param name="onSubmittedItemAmount">アイテム 使用ボタン押下時の処理を制御するコールバック</param>
        /// <param name="onSubmittedCreditAmount">選択したコインの数を呼び出し元へ伝えるためのコールバック</param>
        public void Show(string caption,
            Dictionary<Item, UserItem> itemMap,
            Dictionary<Item, int> itemMaxUsableAmountMap,
            List<int> usableCreditAmounts,
            string creditDescription,
            Action<Item, int> onSubmittedItemAmount,
            Action<int> onSubmittedCreditAmount)
        {

            // These are kept in fields because the confirmation dialogs run after Show has
            // returned.
            _onSubmittedItemAmount = onSubmittedItemAmount;
            _onSubmittedCreditAmount = onSubmittedCreditAmount;
            _caption.text = caption;
            _creditDescription = creditDescription;
            // OnClickedUseItemButton looks up maximums in this map, so it must stay valid for as
            // long as the rows can be clicked.
            _itemMaxUsableAmountMap = itemMaxUsableAmountMap;

            // アイテム
            foreach (var item in itemMap)
            {
                // Rows are created in the order the dictionary enumerates its entries.
                var obj = Instantiate(_itemListItemPrefab);
                var itemUseListItem = obj.GetComponent<ItemUseListItem>();
                // The indexer throws if an item is missing from itemMaxUsableAmountMap, so every
                // key of itemMap must also be a key there.
                var maxUsableAmount = itemMaxUsableAmountMap[item.Key];
                itemUseListItem.SetItem(item.Key,
                    item.Value,
                    maxUsableAmount,
                    OnClickedUseItemButton);
                // Passing false for worldPositionStays lets the row take its placement from the
                // scroll content's layout instead of keeping its world position.
                itemUseListItem.transform.SetParent(_scrollRect.content, false);
                // The list is appended to and never cleared here. The empty check below counts
                // every row added so far.
                _itemListItems.Add(itemUseListItem);
            }

            // コイン
            _creditAmount = SingletonInstance<UserService>.SharedInstance.Credit;
            // The currency row needs a positive balance and a non-empty candidate list. The
            // non-empty check also satisfies SetCredit's Min() call.
            if (_creditAmount > 0 && usableCreditAmounts != null && usableCreditAmounts.Count > 0)
            {
                var obj = Instantiate(_itemListItemPrefab);
                var itemUseListItem = obj.GetComponent<ItemUseListItem>();
                itemUseListItem.SetCredit(_creditAmount, 
                    usableCreditAmounts,
                    _creditDescription, 
                    OnClickedUseCreditButton);
                itemUseListItem.transform.SetParent(_scrollRect.content, false);
                _itemListItems.Add(itemUseListItem);
            }

            // The empty message appears only when neither an item row nor a currency row exists.
            if (_itemListItems.Count == 0)
            {
                _emptyTextObject.SetActive(true);
            }

            gameObject.SetActive(true);
        }

        /// <summary>
        /// アイテム使用ボタン押下時の処理を定義するメソッド
        /// </summary>
        /// <param name="item">使用するアイテム</param>
        /// <param name="userItem">使用するユーザーアイテム</param>
        private void OnClickedUseItemButton(Item item, UserItem userItem)
        {
            // The count picker is skipped when only one is owned or only one may be used. For
            // example, owning 5 with a maximum of 1 confirms 1 directly.
            if (userItem.Amount == 1 || _itemMaxUsableAmountMap[item] == 1)
            {
                ConfirmUseItem(item, 1);
            }
            else
            {
                // The picker receives the owned count and the usable maximum. Whatever amount it
                // returns goes through the same confirmation as the direct case.
                _itemUseCountSelectView.ShowItem(item, userItem.Amount, _itemMaxUsableAmountMap[item],
                    useAmount =>
                    {
                        ConfirmUseItem(item, useAmount);
                    });
            }
        }

        /// <summary>
        /// コイン使用ボタン押下時の処理を定義するメソッド
        /// </summary>
        /// <param name="usableCreditAmounts">コインの使用数の候補リスト</param>
        private void OnClickedUseCreditButton(List<int> usableCreditAmounts)
        {
            // With a single candidate there is nothing to choose, so that amount is confirmed
            // immediately.
            if (usableCreditAmounts.Count == 1)
            {
                ConfirmUseCredit(usableCreditAmounts[0]);
            }
            else
            {
                // The picker gets the balance and candidates recorded in Show, not values read
                // again now.
                _itemUseCountSelectView.ShowCredit(_creditAmount, usableCreditAmounts, _creditDescription, useAmount =>
                {
                    ConfirmUseCredit(useAmount);
                });
            }
        }

        /// <summary>
        /// アイテム 使用ボタン押下時の確認処理
        /// </summary>
        /// <param name="item">使用するアイテム</param>
        /// <param name="amount">使用したいアイテムの数</param>
        private void ConfirmUseItem(Item item, int amount)
        {
            // The message puts the item name on one line and the amount with its localized suffix
            // on the next.
            var message = item.Name + "を" + Environment.NewLine + amount + Localization.Get("ItemCountSuffix") + "使用しますか？";
            ModalDialog.ShowYesNo("確認", message, submitted =>
            {
                // Answering no does nothing, so the caller's callback runs only for a confirmed
                // yes.
                if (submitted)
                {
                    _onSubmittedItemAmount(item, amount);
                }
            }, ModalDialog.SizeType.S);
        }

        /// <summary>
        /// コイン 使用ボタン押下時の確認処理
        /// </summary>
        /// <param name="amount">使用したいコインの数</param>
        private void ConfirmUseCredit(int amount)
        {
            var message = "キミサキダイヤを" + Environment.NewLine + amount + Localization.Get("ItemCountSuffix") + "使用しますか？";
            ModalDialog.ShowYesNo("確認", message, submitted =>
            {
                if (submitted)
                {
                    // The amount passed on is the one confirmed, which is either the single
                    // candidate or the picker's choice.
                    _onSubmittedCreditAmount(amount);
                }
            }, ModalDialog.SizeType.S);
        }
        #endregion
    }
}
