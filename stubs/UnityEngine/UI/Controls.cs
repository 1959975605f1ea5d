// Stand-in of UnityEngine.UI.InputField, Slider, Scrollbar, ScrollRect and Dropdown: held values, changes fire their events; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        private string _text = "";
        private Text _textComponent;
        private Graphic _placeholder;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        // The older name of onValueChanged.
        public OnChangeEvent onValueChange
        {
            get { return onValueChanged; }
            set { onValueChanged = value; }
        }
        public int characterLimit { get; set; }

        // A new text is cut to the character limit, shown in the text component, and reported to onValueChanged.
        public string text
        {
            get { return _text; }
            set
            {
                var newText = value ?? "";
                // Newlines and tabs are kept here, unlike Unity, where a single-line field (the
                // default) drops them before the limit is applied.
                if (characterLimit > 0 && newText.Length > characterLimit)
                {
                    newText = newText.Substring(0, characterLimit);
                }
                if (newText == _text)
                {
                    return;
                }
                _text = newText;
                if (textComponent != null)
                {
                    textComponent.text = newText;
                }
                onValueChanged.Invoke(newText);
            }
        }

        public Text textComponent
        {
            get { return _textComponent != null ? _textComponent : (_textComponent = UIParts.Find<Text>(this, "Text")); }
            set { _textComponent = value; }
        }

        public Graphic placeholder
        {
            get { return _placeholder != null ? _placeholder : (_placeholder = UIParts.Find<Text>(this, "Placeholder")); }
            set { _placeholder = value; }
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float _minValue;
        private float _maxValue = 1f;
        private float _value;
        private RectTransform _fillRect;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public Direction direction { get; set; }

        public float minValue
        {
            get { return _minValue; }
            set { _minValue = value; Set(_value); }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Set(_value); }
        }

        public float value
        {
            get { return _value; }
            set { Set(value); }
        }

        public float normalizedValue
        {
            get { return _maxValue == _minValue ? 0f : (_value - _minValue) / (_maxValue - _minValue); }
            set { Set(_minValue + (_maxValue - _minValue) * Mathf.Clamp01(value)); }
        }

        public RectTransform fillRect
        {
            get { return _fillRect != null ? _fillRect : (_fillRect = UIParts.Find<RectTransform>(this, "Fill Area/Fill")); }
            set { _fillRect = value; }
        }

        private void Set(float input)
        {
            var newValue = Mathf.Clamp(input, _minValue, _maxValue);
            if (newValue == _value)
            {
                return;
            }
            _value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop }

        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        private float _value;
        private RectTransform _handleRect;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public Direction direction { get; set; }

        public float value
        {
            get { return _value; }
            set { Set(value, true); }
        }

        public RectTransform handleRect
        {
            get { return _handleRect != null ? _handleRect : (_handleRect = UIParts.Find<RectTransform>(this, "Sliding Area/Handle")); }
            set { _handleRect = value; }
        }

        internal void Set(float input, bool sendCallback)
        {
            var newValue = Mathf.Clamp01(input);
            if (newValue == _value)
            {
                return;
            }
            _value = newValue;
            if (sendCallback)
            {
                onValueChanged.Invoke(newValue);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private RectTransform _content;
        private RectTransform _viewport;
        private Scrollbar _verticalScrollbar;
        [NonSerialized]
        private Scrollbar _linkedScrollbar;
        private Vector2 _normalizedPosition;

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public bool inertia { get; set; } = true;
        public Vector2 velocity { get; set; }

        public RectTransform content
        {
            get
            {
                if (_content == null && (_content = UIParts.Find<RectTransform>(this, "Viewport/Content")) != null)
                {
                    // As Unity's Scroll View: the viewport masks the content (a Mask, and a RectMask2D for the code that looks for one).
                    viewport.GetComponent<Mask>();
                    viewport.GetComponent<RectMask2D>();
                }
                return _content;
            }
            set { _content = value; }
        }

        public RectTransform viewport
        {
            get { return _viewport != null ? _viewport : (_viewport = UIParts.Find<RectTransform>(this, "Viewport")); }
            set { _viewport = value; }
        }

        // Moving the vertical scrollbar scrolls the view, and scrolling moves the scrollbar.
        public Scrollbar verticalScrollbar
        {
            get
            {
                if (_verticalScrollbar == null)
                {
                    _verticalScrollbar = UIParts.Find<Scrollbar>(this, "Scrollbar Vertical");
                }
                Link();
                return _verticalScrollbar;
            }
            set
            {
                _verticalScrollbar = value;
                Link();
            }
        }

        // Not copied by Instantiate, so a copy links its own scrollbar.
        private void Link()
        {
            if (ReferenceEquals(_linkedScrollbar, _verticalScrollbar))
            {
                return;
            }
            if (!ReferenceEquals(_linkedScrollbar, null))
            {
                _linkedScrollbar.onValueChanged.RemoveListener(OnVerticalScrollbar);
            }
            _linkedScrollbar = _verticalScrollbar;
            if (!ReferenceEquals(_linkedScrollbar, null))
            {
                _linkedScrollbar.Set(_normalizedPosition.y, false);
                _linkedScrollbar.onValueChanged.AddListener(OnVerticalScrollbar);
            }
        }

        /// <summary>
        /// Nothing undoes this on disable here, so the scrollbar listener stays while the view is
        /// disabled; Unity removes it on disable.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            Link();
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { SetNormalizedPosition(new Vector2(value, _normalizedPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { SetNormalizedPosition(new Vector2(_normalizedPosition.x, value)); }
        }

        private void OnVerticalScrollbar(float value)
        {
            verticalNormalizedPosition = value;
        }

        /// <summary>
        /// Only the value is stored, with no clamping, and the content does not move, unlike Unity,
        /// which moves the content and derives the position from its bounds.
        /// </summary>
        private void SetNormalizedPosition(Vector2 position)
        {
            if (position.x == _normalizedPosition.x && position.y == _normalizedPosition.y)
            {
                return;
            }
            _normalizedPosition = position;
            if (!ReferenceEquals(_linkedScrollbar, null))
            {
                _linkedScrollbar.Set(position.y, false);
            }
            // Fired at once on each change here; Unity reports scrolling from its late update.
            onValueChanged.Invoke(position);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }
        }

        private List<OptionData> _options = new List<OptionData>();
        private int _value;

        public List<OptionData> options { get { return _options; } }

        public int value
        {
            get { return _value; }
            set
            {
                if (_options.Count == 0)
                {
                    return;
                }
                var newValue = Mathf.Clamp(value, 0, _options.Count - 1);
                if (newValue == _value)
                {
                    return;
                }
                // No change event fires here, unlike Unity, whose onValueChanged reports the new
                // index.
                _value = newValue;
                RefreshShownValue();
            }
        }

        // The caption label shows the chosen option's text; a value past the options comes back within them.
        public void RefreshShownValue()
        {
            // The stored value itself is clamped here; Unity clamps only the index used for the
            // caption.
            _value = Mathf.Clamp(_value, 0, Math.Max(0, _options.Count - 1));
            var label = UIParts.Find<Text>(this, "Label");
            if (label != null)
            {
                label.text = _options.Count > 0 ? _options[_value].text : "";
            }
        }
    }
}
