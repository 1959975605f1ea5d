/*
 * Builds the reward list inside a scroll view. The groups appear in this order: first-clear
 * rewards, request-clear rewards, impression points, then dropped items. Each group gets a
 * category header followed by its entries, all instantiated into the scroll content. A group with
 * no contents adds nothing. The close button runs the optional completion action and then hides
 * the panel.
 */
using System;
using System.Collections.Generic;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestResults
{
    public class QuestResultItemView : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect = null;

        [SerializeField]
        private GameObject _categoryPrefab = null;

        [SerializeField]
        private GameObject _itemListItemPrefab = null;

        [SerializeField]
        private Button _closeButton = null;

        public void Show(List<ViewContent> firstClearContens, List<ViewContent> tensionRewardContents, List<ViewContent> dropItemContents, string lastTensionMessage, int impressionPt, Action complete)
        {
            gameObject.SetActive(true);
            // Moving the panel to the last sibling makes it draw above its sibling UI.
            transform.SetAsLastSibling();

            // 初回クリア
            SetItemGroup("初回クリア", firstClearContens);

            // 緊張報酬
            SetItemGroup("依頼クリア", tensionRewardContents, lastTensionMessage);

            // 印象値
            if (impressionPt > 0)
            {
                // Impression points belong under the request-clear header. SetItemGroup adds no
                // header for an empty list, so in that case the same header is created here.
                if (tensionRewardContents.Count == 0)
                {
                    var category = Instantiate(_categoryPrefab);
                    category.GetComponent<CategoryItem>().Show("依頼クリア", lastTensionMessage);
                    category.transform.SetParent(_scrollRect.content, false);
                }
                var item = Instantiate(_itemListItemPrefab);
                item.GetComponent<ItemListItem>().Set(AssetDictionary.ImpressionPtFrameImage, "印象値", impressionPt + "pt", string.Empty);
                item.transform.SetParent(_scrollRect.content, false);
            }

            // 拾い物
            SetItemGroup("拾い物", dropItemContents);
            
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(() => OnClickedCloseButton(complete));
        }

        /// <summary>
        /// Returns before creating a header when the list is empty. lastTensionMessage is only
        /// passed by the request-clear group. Other groups pass an empty message to the header.
        /// </summary>
        private void SetItemGroup(string categoryName, List<ViewContent> viewContents, string lastTensionMessage = "")
        {
            if (viewContents.Count == 0)
            {
                return;
            }
            var category = Instantiate(_categoryPrefab);
            category.GetComponent<CategoryItem>().Show(categoryName, lastTensionMessage);
            category.transform.SetParent(_scrollRect.content, false);
            foreach (var viewContent in viewContents)
            {
                var item = Instantiate(_itemListItemPrefab);
                item.GetComponent<ItemListItem>().Set(viewContent);
                item.transform.SetParent(_scrollRect.content, false);
            }
        }

        private void OnClickedCloseButton(Action complete)
        {
            // complete may be null. The panel hides either way, after the action runs.
            if (complete != null)
            {
                complete();
            }
            gameObject.SetActive(false);
        }
    }
}
