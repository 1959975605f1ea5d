/*
 * Binds a text and a click callback to the Button on the same object, replacing earlier listeners,
 * and can switch whether the button reacts to clicks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Quests
{
    [RequireComponent(typeof(Button))]
    public class SelectionWindow : MonoBehaviour
    {
        private Button _button;
        [SerializeField] private HyphenationJpn _text;
        
        private Button Button => _button ?? (_button = GetComponent<Button>());

        public void Set(string text, System.Action callback)
        {
            Button.onClick.RemoveAllListeners();
            // The callback is called inside the lambda, so a null callback throws on click rather
            // than here.
            Button.onClick.AddListener(() => callback());
            _text.Text = text;
        }

        public void SetEnabled(bool enabled)
        {
            Button.enabled = enabled;
        }
    }
}
