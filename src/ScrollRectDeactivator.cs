/*
 * Calls Activate or Deactivate on list items as they move into and out of the _activateMargin
 * rectangle while the ScrollRect scrolls. Two lists remember each item's last state, so the calls
 * fire only on a change. CreateList resets that state and marks the component dirty, so the next
 * Update runs one pass without waiting for a scroll.
 */
using System.Collections.Generic;
using GameKit;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectDeactivator : MonoBehaviour
    {
        private ScrollRect _scrollRect;
        private ScrollRect ScrollRect { get { return _scrollRect ?? (_scrollRect = GetComponent<ScrollRect>()); } }
        [SerializeField] private RectTransform _activateMargin;
        private List<ScrollRectDeactivatorItem> _items = new List<ScrollRectDeactivatorItem>();
        private List<ScrollRectDeactivatorItem> _activatedItems = new List<ScrollRectDeactivatorItem>();
        private List<ScrollRectDeactivatorItem> _deactivateditems = new List<ScrollRectDeactivatorItem>();
        private bool _updateDirty;

        private void Start()
        {
            // Without a margin nothing is ever checked, and Update also skips its pass.
            if (_activateMargin == null)
            {
                return;
            }
            ScrollRect.onValueChanged.AddListener(UpdateItems);
        }

        private void UpdateItems(Vector2 delta)
        {
            foreach (ScrollRectDeactivatorItem item in _items)
            {
                // Only the item's pivot point is tested, converted into the margin's local space.
                Vector3 local = _activateMargin.InverseTransformPoint(item.transform.position);
                if (_activateMargin.rect.Contains(local))
                {
                    if (!_activatedItems.Contains(item))
                    {
                        item.Activate();
                        _activatedItems.Add(item);

                        // Keeps the two lists exclusive, so the item can be deactivated again when
                        // it leaves.
                        if (_deactivateditems.Contains(item))
                        {
                            _deactivateditems.Remove(item);
                        }
                    }
                }
                else
                {
                    if (!_deactivateditems.Contains(item))
                    {
                        item.Deactivate();
                        _deactivateditems.Add(item);
                        if (_activatedItems.Contains(item))
                        {
                            _activatedItems.Remove(item);
                        }                        
                    }
                }
            }
            _updateDirty = false;
        }

        public void CreateList(List<ScrollRectDeactivatorItem> items)
        {
            // Keeps the caller's list itself, so later changes to it show up in the next pass;
            // with the state cleared, the first pass calls Activate or Deactivate on every item.
            _items = items;
            _activatedItems.Clear();
            _deactivateditems.Clear();
            _updateDirty = true;
        }

        void Update()
        {
            if ( _updateDirty && _activateMargin != null )
            {
                UpdateItems( Vector2.zero );
            }
        }
    }
}
