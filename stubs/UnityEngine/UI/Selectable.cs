// Stand-in of UnityEngine.UI.Selectable, Button, Toggle and ToggleGroup: clicks and values really fire their events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private static readonly List<Selectable> s_selectables = new List<Selectable>();

        public static List<Selectable> allSelectables { get { return s_selectables; } }

        public bool interactable { get; set; } = true;

        // The graphic that shows the control's state (its transition target).
        public Image image { get; set; }

        // Interactable unless switched off here or by an enabled CanvasGroup above.
        public virtual bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            // Unity stops climbing at a CanvasGroup with ignoreParentGroups set; this stub checks
            // every group up to the root.
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_selectables.Add(this);
        }

        protected override void OnDisable()
        {
            s_selectables.Remove(this);
            base.OnDisable();
        }

        // Pressed and released only change how the control is drawn.
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unity ignores any but the left mouse button; this stub never reads eventData, so any
            // button clicks.
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set { Set(value); }
        }

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null)
                {
                    _group.Unregister(this);
                }
                _group = value;
                JoinGroup();
            }
        }

        private void JoinGroup()
        {
            if (_group != null && IsActive())
            {
                _group.Register(this);
                if (_isOn)
                {
                    _group.NotifyToggleOn(this);
                }
            }
        }

        // In a group that may not be all off, the last toggle on stays on; turning one on turns the others off.
        private void Set(bool value)
        {
            var old = _isOn;
            _isOn = value;
            if (_group != null && IsActive() && (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff)))
            {
                _isOn = true;
                _group.NotifyToggleOn(this);
            }
            if (_isOn != old)
            {
                onValueChanged.Invoke(_isOn);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            JoinGroup();
        }

        protected override void OnDisable()
        {
            if (_group != null)
            {
                _group.Unregister(this);
            }
            base.OnDisable();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // As with Button, any button toggles here, where Unity takes only the left one.
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void Register(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        internal void Unregister(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            // Unity first throws ArgumentException when the toggle is not registered in this
            // group; this stub does not check.
            foreach (var other in _toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        internal bool AnyTogglesOn()
        {
            return _toggles.Any(t => t.isOn);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return _toggles.Where(t => t.isOn).ToArray();
        }
    }
}
