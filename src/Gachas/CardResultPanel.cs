/*
 * Lays out a gacha result as up to two rows of CardResultItem instances and reports when all their
 * images have loaded. Show takes parallel lists indexed by draw position. It puts the first half
 * of the cards in the top row and the rest in the bottom row. Tapping or long-pressing a card
 * opens the card view, except during the tutorial.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Lorderix;
using GameKit;

namespace Lorderix.Gachas
{
    public class CardResultPanel : MonoBehaviour
    {
        /// <summary>
        /// The top row always takes at least this many cards before any go to the bottom row.
        /// </summary>
        private const int MinColumnCount = 2;

        [SerializeField]
        private GameObject _itemPrefab;

        [SerializeField]
        private Transform _topList;

        [SerializeField]
        private Transform _buttomList;

        private List<CardResultItem> _cardItems = new List<CardResultItem>();


        /// <summary>
        /// カードの取得結果表示
        /// </summary>
        /// <param name="cardIds"> カードIDリスト </param>
        /// <param name="newCardIds"> 新規獲得カードIDリスト </param>
        /// <param name="albumCardIds"> アルバムリスト </param>
        /// <param name="specialCards"> スペシャルかどうか </param>
        /// <param name="limitBrokenCounts"> 限界突破数 </param>
        public void Show(List<int> cardIds, List<int> newCardIds, List<int> albumCardIds, List<bool> specialCards, List<int> limitBrokenCounts)
        {
            gameObject.SetActive(true);

            int count = cardIds.Count;
            // Rounds up, so the top row gets the extra card on odd counts. For example, 5 cards
            // gives 3, so indices 0 to 2 go on top and 3 to 4 go below.
            int splitCount = Mathf.CeilToInt((float)count / 2);

            // The bottom row is shown only when there are more than 2 cards, matching the
            // placement rule below.
            _buttomList.gameObject.SetActive(count > MinColumnCount);

            for (int i = 0; i < count; i++)
            {
                var item = Instantiate(_itemPrefab);
                // The MinColumnCount check covers small results. With 2 cards, splitCount is 1, so
                // index 1 would go to the bottom row, but this check keeps both cards on top.
                if(i < splitCount || i < MinColumnCount)
                {
                    item.transform.SetParent(_topList, false);
                }
                else
                {
                    item.transform.SetParent(_buttomList, false);
                }

                // cardIds, specialCards and limitBrokenCounts are read by the same index, so the
                // last two need at least as many entries as cardIds.
                int cardId = cardIds[i];
                // Album and new status are checked by ID membership, not by position, so every
                // duplicate of a listed ID is marked.
                bool albumCard = albumCardIds.Contains(cardId);
                int limitBreakCount = limitBrokenCounts[i];
                bool special = specialCards[i];

                CardResultItem cardResultItem = item.GetComponent<CardResultItem>();

                cardResultItem.Show(cardId, newCardIds.Contains(cardId), albumCard, limitBreakCount, special, () =>
                {
                    OnClickedCardDetailInfoButton(cardId);
                }, 
                () =>
                {
                    OnLongPressCardDetailInfoButton(cardId);
                });

                // The list is only added to here. LoadedImageAssets checks every item ever added.
                _cardItems.Add(cardResultItem);
            }
        }

        /// <summary>
        /// All returns true for an empty list, so a panel with no items reports its images as
        /// loaded.
        /// </summary>
        public bool LoadedImageAssets { get { return _cardItems.All(a => a.LoadedImageAsset); } }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// カード情報の表示
        /// </summary>
        void ShowCardView(int cardId)
        {
            var user = SingletonInstance<UserService>.SharedInstance.User;
            // While the user is in the tutorial, taps and long presses do nothing.
            if (!user.GameStatus.IsTutorial())
            {
                var parameter = CardViewSceneController.GenerateParameter(cardId);
                AppApplication.AddSubController<CardViewSceneController>(parameter);
            }
        }

        /// <summary>
        /// クリック
        /// </summary>
        /// <param name="cardId"> カードID </param>
        void OnClickedCardDetailInfoButton(int cardId)
        {
            // Tap and long press lead to the same card view.
            ShowCardView(cardId);
        }

        /// <summary>
        /// 長押し時
        /// </summary>
        /// <param name="cardId"> カードID </param>
        void OnLongPressCardDetailInfoButton(int cardId)
        {
            ShowCardView(cardId);
        }
    }

}
