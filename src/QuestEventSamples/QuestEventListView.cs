/*
 * Builds a scrollable list of clickable text rows keyed by integer id, with a filter field that
 * hides rows whose text does not contain the typed text. QuestEventListView.Show clears the old
 * rows and creates one prefab per dictionary entry. It gives each QuestEventListItem its text and
 * a callback bound to that entry's key, then rewires the filter field and applies a scroll
 * position one frame later. FilterText and VerticalPosition expose the current state, so a caller
 * can pass them back into Show to restore the same filter and scroll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestEventSamples
{
    public class QuestEventListItem : MonoBehaviour
    {
        [SerializeField] private Text _text;
        [SerializeField] private Button _button;

        public string Text => _text.text;

        public void Show(string text, Action onClickedCallback)
        {
            gameObject.SetActive(true);
            _text.text = text;
            // Removing earlier listeners first keeps repeated Show calls on a reused row from
            // stacking click handlers.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => onClickedCallback());
        }
    }

    public class QuestEventListView : MonoBehaviour {
        [SerializeField] private GameObject _itemPrefab;
        [SerializeField] private InputField _filterField;
        [SerializeField] private ScrollRect _itemScrollRect;

        private List<QuestEventListItem> _listItems = new List<QuestEventListItem>();
        
        public string FilterText => _filterField.text;
        public float VerticalPosition => _itemScrollRect.verticalNormalizedPosition;
        
        public void Show(Dictionary<int, string> items, Action<int> onClicked, float verticalPosition = 1f, string filterText = "")
        {
            _listItems.Clear();
            
            // Destroy takes effect at the end of the frame, so the old children still exist during
            // this call; _listItems was cleared above, so filtering only touches the new rows.
            foreach (var child in _itemScrollRect.content)
            {
                Destroy(((RectTransform)child).gameObject);
            }

            foreach (var item in items)
            {
                var character_event_id = item.Key;
                var text = item.Value;
                var obj = Instantiate(_itemPrefab);
                obj.transform.SetParent(_itemScrollRect.content, false);
                var listItem = obj.GetComponent<QuestEventListItem>();
                _listItems.Add(listItem);
                // Each lambda captures this entry's key, so clicking a row reports its own id.
                listItem.Show(text, () => onClicked(character_event_id));
            }

            _filterField.onValueChanged.RemoveAllListeners();
            _filterField.onValueChanged.AddListener(OnEditFilter);
            // The listener is attached before this assignment, so a filterText that differs from
            // the field's current text fires OnEditFilter and applies the restored filter to the
            // new rows.
            _filterField.text = filterText;

            StartCoroutine(SetVerticalCoroutine(verticalPosition));
        }

        public IEnumerator SetVerticalCoroutine(float verticalPosition)
        {
            // Waiting until the end of the frame lets layout size the new content before the
            // normalized position, where 1 is the top and 0 the bottom, is applied.
            yield return new WaitForEndOfFrame();
            _itemScrollRect.verticalNormalizedPosition = verticalPosition;
        }

        public void OnEditFilter(string filter)
        {
            foreach (var item in _listItems)
            {
                // Contains is case-sensitive, and an empty filter matches every row, so clearing
                // the field shows all rows.
                item.gameObject.SetActive(item.Text.Contains(filter));
            }
        }
    }
}
