/*
 * Fills a Text with the string Localization.Get returns for key, on Start and on each later
 * enable, also in edit mode. An empty key is taken the first time from the Text's current content.
 * When the Text is the text component of an InputField on this object or a parent, the string goes
 * to that field's placeholder instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    [RequireComponent(typeof(Text))]
    [ExecuteInEditMode]
    public class Localize : MonoBehaviour
    {
        public string key;

        /// <summary>
        /// Localize the widget on enable, but only if it has been started already.
        /// </summary>

        void OnEnable () { if (this._started) OnLocalize(); }

        bool _started = false;

        public string Value
        {
            set
            {
                // A null or empty result leaves the current text as it is.
                if (!string.IsNullOrEmpty(value))
                {
                    Text lbl = GetComponent<Text>();

                    if (lbl != null)
                    {
                        var inputField = GetComponentInParent<InputField>();

                        if (inputField != null && inputField.textComponent == lbl)
                        {
                            Text placeholder = inputField.placeholder as Text;
                            if (placeholder != null)
                            {
                                placeholder.text = value;
                            }
                        }
                        else
                        {
                            lbl.text = value;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Localize the widget on start.
        /// </summary>

        void Start ()
        {
            this._started = true;
            OnLocalize();
        }

        /// <summary>
        /// Force-localize the widget.
        /// </summary>

        void OnLocalize ()
        {
            if (string.IsNullOrEmpty(key))
            {
                var lbl = GetComponent<Text>();
                if (lbl != null)
                {
                    // Once copied, key stays set, so later calls look up the same key even after
                    // the text has been replaced by the localized value.
                    key = lbl.text;
                }
            }

            if (!string.IsNullOrEmpty(key)) Value = Localization.Get(key);
        }
    }
}
