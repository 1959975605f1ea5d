/*
 * Mirrors the Toggle's isOn onto two GameObjects, showing _on when on and _off when off; Awake
 * subscribes to changes and applies the starting state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Settings {
    /// <summary>
    /// Toggle Buttonのimageを2種類から指定できるようにするクラス
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Toggle))]
    public class ToggleGameObject : MonoBehaviour {
        [SerializeField]
        private Toggle _toggle;
        [SerializeField]
        private GameObject _on;
        [SerializeField]
        private GameObject _off;

        private void Awake() {
            _toggle.onValueChanged.AddListener(a => OnValueChanged(a));
            // Applies the current state once at start, because onValueChanged fires only on later
            // changes.
            ChangedImage(_toggle.isOn);
        }

        public void OnValueChanged(bool value) {
            ChangedImage(value);
        }

        private void ChangedImage(bool value) {
            _on.SetActive(value);
            _off.SetActive(!value);
        }

    }
}
