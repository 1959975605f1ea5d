/*
 * Shows a gacha's card list one rarity and one page at a time. Show takes the first page from the
 * response, builds one tab per rarity in the probability map and draws the cards. The page buttons
 * and tab changes update _currentPageIndex and _currentRareType, then TurnPage asks the server for
 * that page. Its callback refreshes the last page index, the button states and the list. Refresh
 * reuses a growing pool of CardItem rows, and Hide destroys them and clears the pool.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using GameKit;
using Lorderix.Cards;
using Lorderix.API.Gachas;
using Lorderix.Structures;

namespace Lorderix.Gachas
{
    public class CardsView : MonoBehaviour
    {
        private int _gachaId;
        private RareType _currentRareType;
        /// <summary>
        /// Page numbers are 1-based, and valid pages run from 1 to _lastPageIndex.
        /// </summary>
        private int _currentPageIndex;
        private int _lastPageIndex;
        /// <summary>
        /// Holds the rarities offered as tabs and the probability shown in the rarity header above
        /// the cards.
        /// </summary>
        private Dictionary<RareType, float> _rareProbabilityMap;

        [SerializeField]
        private ScrollRect _rarityTabScrollRect;

        [SerializeField]
        private GameObject _rarityTabPrefab;

        [SerializeField]
        private GameObject _rarityItemPrefab;

        [SerializeField]
        private GameObject _cardItemPrefab;

        [SerializeField]
        private GameObject _arrowsFrame;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _pageText;

        [SerializeField]
        private Button _firstButton;

        [SerializeField]
        private Button _prevButton;

        [SerializeField]
        private Button _nextButton;

        [SerializeField]
        private Button _lastButton;

        private List<CardItem> _cardItems = new List<CardItem>();
        private RarityItem _rarityItem;


        /// <summary>
        /// カードをすべて見る画面を表示する
        /// </summary>
        /// <param name="gachaId"> ガチャID </param>
        /// <param name="response"> カードをすべて見るのレスポンス </param>
        public void Show(int gachaId, GetBallCardsIndexResponse response)
        {
            _gachaId = gachaId;

            // The response passed to Show is treated as page 1 of its RareType.
            _currentPageIndex = 1;
            _currentRareType = response.RareType;
            _lastPageIndex = response.LastPageIndex;
            _title.text = response.GachaName;
            _rareProbabilityMap = response.RareProbabilityMap;


            // Clears the tabs from an earlier Show before they are rebuilt.
            foreach (Transform child in _rarityTabScrollRect.content) 
            {
                Destroy(child.gameObject);
            }

            foreach (var rare in _rareProbabilityMap)
            {
                var item = Instantiate(_rarityTabPrefab);
                item.transform.SetParent(_rarityTabScrollRect.content, false);

                var view = item.GetComponent<RarityTab>();
                view.Show(rare.Key, OnChangedRareType);
                // Only the tab matching the response's rarity starts selected.
                view.SetSelect(rare.Key == _currentRareType);
            }
            
            ButtonStateUpdate(_currentPageIndex);
            Refresh(response.CardPickedupMap);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// When there is a single page (last page 1), all four buttons are disabled. For example,
        /// on page 3 of 5 all four are enabled, and on page 5 only first and prev stay enabled.
        /// </summary>
        void ButtonStateUpdate(int currentPageIndex)
        {
            _firstButton.interactable = currentPageIndex != 1;
            _prevButton.interactable = currentPageIndex != 1;
            _nextButton.interactable = currentPageIndex != _lastPageIndex;
            _lastButton.interactable = currentPageIndex != _lastPageIndex;
        }


        /// <summary>
        /// ≪ボタンクリック
        /// </summary>
        public void OnClickedFirstPageButton()
        {
            if (_currentPageIndex != 1)
            {
                _currentPageIndex = 1;
                ButtonStateUpdate(_currentPageIndex);
                // The index and buttons change right away, but the list itself changes only when
                // the server response arrives.
                TurnPage();
            }
        }

        /// <summary>
        /// ＜ボタンクリック
        /// </summary>
        public void OnClickedPrevPageButton()
        {
            if (_currentPageIndex > 1)
            {
                _currentPageIndex -= 1;
                ButtonStateUpdate(_currentPageIndex);
                TurnPage();
            }
        }

        /// <summary>
        /// ＞ボタンクリック
        /// </summary>
        public void OnClickedNextPageButton()
        {
            if (_currentPageIndex < _lastPageIndex)
            {
                _currentPageIndex += 1;
                ButtonStateUpdate(_currentPageIndex);
                TurnPage();
            }
        }

        /// <summary>
        /// ≫ボタンクリック
        /// </summary>
        public void OnClickedLastPageButton()
        {
            if (_currentPageIndex != _lastPageIndex)
            {
                _currentPageIndex = _lastPageIndex;
                ButtonStateUpdate(_currentPageIndex);
                TurnPage();
            }
        }

        /// <summary>
        /// レアリティが変更されたら呼ばれる
        /// </summary>
        private void OnChangedRareType(RareType rareType)
        {
            // Selecting the tab that is already current does nothing.
            if (_currentRareType != rareType)
            {
                _currentPageIndex = 1;
                _currentRareType = rareType;
                // The page request goes out before the tab highlight and buttons change. The
                // buttons use the old _lastPageIndex until the response updates it.
                TurnPage();

                foreach (Transform child in _rarityTabScrollRect.content) 
                {
                    var rarityTab = child.gameObject.GetComponent<RarityTab>();
                    rarityTab.SetSelect(rarityTab.RareType == _currentRareType);
                }

                ButtonStateUpdate(_currentPageIndex);
            }
        }


        /// <summary>
        /// ページをめくる
        /// </summary>
        private void TurnPage()
        {
            var rareType = (int)_currentRareType;
            var request = new GetBallCardsPageRequest(_gachaId, rareType, _currentPageIndex);
            // The callback reads _currentPageIndex when it runs, not when the request was made.
            AppSceneController.CommunicateServer<GetBallCardsPageResponse>(request, (response) =>
            {
                _lastPageIndex = response.LastPageIndex;
                ButtonStateUpdate(_currentPageIndex);
                Refresh(response.CardPickedupMap);
            });
        }

        /// <summary>
        /// リフレッシュ
        /// </summary>
        private void Refresh(Dictionary<ViewCardMaster, bool> cards)
        {
            // The page arrows appear only when there is more than one page.
            _arrowsFrame.SetActive(_lastPageIndex > 1);
            _pageText.text = _currentPageIndex.ToString() + "/" + _lastPageIndex.ToString();

            // The rarity header is created once and placed in the content before any card rows.
            // Hide destroys it, and Unity's null check treats a destroyed object as null, so it is
            // created again here.
            if (_rarityItem == null)
            {
                var rarityItem = Instantiate(_rarityItemPrefab);
                rarityItem.transform.SetParent(_scrollRect.content, false);
                _rarityItem = rarityItem.GetComponent<RarityItem>();
            }

            float probability;

            // A rarity missing from the probability map hides the header instead of showing a
            // value.
            if(_rareProbabilityMap.TryGetValue(_currentRareType, out probability))
            {
                _rarityItem.gameObject.SetActive(true);
                _rarityItem.Show((int)_currentRareType, probability);
            }
            else
            {
                _rarityItem.gameObject.SetActive(false);
            }

            // The pool only grows. It adds rows until there are as many as cards, so 3 pooled rows
            // and 5 cards adds 2.
            for (int i = _cardItems.Count; i < cards.Count; i++)
            {
                var item = Instantiate(_cardItemPrefab);
                item.transform.SetParent(_scrollRect.content, false);
                _cardItems.Add(item.GetComponent<CardItem>());
            }

            // Descending on the bool puts picked-up cards (true) first. Within each group, cards
            // follow the card's OrderNum.
            var sortedCards = cards
                .OrderByDescending(x => x.Value)
                .ThenBy(x => x.Key.Card.OrderNum)
                .ToList();

            for (int i = 0; i < _cardItems.Count; i++)
            {
                var card = _cardItems[i];

                if (i < sortedCards.Count)
                {
                    card.gameObject.SetActive(true);
                    
                    var sortedCard = sortedCards[i];
                    card.GetComponent<CardItem>().Show(sortedCard.Key, sortedCard.Value);
                }
                else
                {
                    // Extra pooled rows are hidden, not destroyed. For example, 8 rows and 5 cards
                    // leaves 3 inactive.
                    card.gameObject.SetActive(false);
                }
            }

            // With the default bottom-to-top scrollbar direction, 1 moves the list to its top, so
            // each page starts there.
            _scrollRect.verticalScrollbar.value = 1.0f;
        }

        /// <summary>
        /// カードをすべて見る画面を隠す
        /// </summary>
        void Hide()
        {
            gameObject.SetActive(false);

            // Destroys the rarity header as well as the card rows.
            foreach (Transform child in _scrollRect.content) 
            {
                Destroy(child.gameObject);
            }

            // Clearing the pool makes the next Refresh create new rows instead of using destroyed
            // ones.
            _cardItems.Clear();
        }

        /// <summary>
        /// 閉じるボタンが押されたら呼ばれる
        /// </summary>
        public void OnClickedCloseButton()
        {
            Hide();
        }
    }
}
