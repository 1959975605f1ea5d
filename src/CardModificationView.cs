/*
 * Lists each composite card diff of a modification as a row in a scroll view. The window stays
 * hidden until every row has finished loading its level-up effect, then appears after a short
 * delay. Show stores the completion and WaitLoaded polls the rows. The close button destroys the
 * rows and runs the completion once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using Lorderix.CardModificationAnimationScenes;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public class CardModificationView : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private GameObject _itemPrefab;

        [SerializeField]
        private GameObject _window;

        private System.Action Completion { get; set; }

        public void Show(UserModification modification, System.Action completion)
        {
            var cardDiffs = modification.GetCompositeDiffs();
            // With no diffs the view stays hidden and the caller continues at once, so nothing
            // waits for a close click.
            if (cardDiffs.Count == 0)
            {
                gameObject.SetActive(false);
                if (completion != null)
                {
                    completion();
                }
                return;
            }

            gameObject.SetActive(true);
            Completion = completion;

            foreach (var diff in cardDiffs)
            {
                var item = GameObject.Instantiate(_itemPrefab);
                item.transform.SetParent(_scrollRect.content, false);
                var itemModel = item.GetComponent<CardModificationItem>();
                itemModel.Show(diff);
                _items.Add(itemModel);
            }

            // Hidden here and shown by WaitLoaded, so the rows appear only once their effects are
            // ready.
            _window.SetActive(false);
            StartCoroutine(WaitLoaded());
        }

        private System.Collections.IEnumerator WaitLoaded()
        {
            // Checked once per frame; the loop ends when every row's LoadedAsset is true.
            while (!_items.All(a=>a.LoadedAsset))
            {
                yield return null;
            }

            ActionChainManager.Create()
                              .Wait(0.1f)
                              .Add(() => {
                                  _window.SetActive(true);
                              })
                              .Execute();
        }

        public void OnClickedCloseButton()
        {
            gameObject.SetActive(false);

            foreach(Transform child in _scrollRect.content)
            {
                Destroy(child.gameObject);
            }

            if (Completion != null)
            {
                // Runs after the rows are destroyed, then is cleared so it fires only once.
                Completion();
                Completion = null;
            }
        }

        private List<CardModificationItem> _items = new List<CardModificationItem>();
    }
}
