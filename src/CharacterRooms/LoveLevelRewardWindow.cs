/*
 * Fills a scroll list with one reward item per content entry and connects the close button to the
 * given callback. Old items are destroyed and the close listener is replaced first, so Show can
 * run again without duplicates.
 */
using System;
using System.Collections.Generic;
using Lorderix.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CharacterRooms
{
    /// <summary>
    /// 報酬リスト
    /// </summary>
    public class LoveLevelRewardWindow : MonoBehaviour
    {
        [SerializeField] private Button _closeButton;
        [SerializeField] private GameObject _itemPrefab;
        [SerializeField] private ScrollRect _scrollRect;

        public void Show(List<ViewContent> contents, Action onClickedCloseButton)
        {
            gameObject.SetActive(true);
            
            foreach (Transform childTransform in this._scrollRect.content)
            {
                Destroy(childTransform.gameObject);
            }

            // One item per entry, in list order; an empty list leaves the scroll view empty.
            foreach (var viewContent in contents)
            {
                var obj = Instantiate(_itemPrefab);
                obj.transform.SetParent(_scrollRect.content, false);
                obj.GetComponent<LoveLevelRewardItem>().Show(viewContent);
            }

            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(() => { onClickedCloseButton(); });
        }
    }
}
