/*
 * Header toggle for the talk screen. Show forwards every toggle value change to the given
 * callback, replacing any earlier listeners, and SelectButton switches between the selected and
 * unselected visuals; the toggle callback itself does not change these visuals.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Lorderix.Talks
{
    /// <summary>
    /// トーク画面-ヘッダーボタン
    /// </summary>
    public class TalkHeaderButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject _selected;
        [SerializeField]
        private GameObject _unselected;
        [SerializeField]
        private Toggle _toggle;
        public void Show(Action<bool> onValueChanged)
        {
            _toggle.onValueChanged.RemoveAllListeners();
            _toggle.onValueChanged.AddListener(a => { onValueChanged(a); });
        }
        public void SelectButton(bool select)
        {
            _selected.SetActive(select);
            _unselected.SetActive(!select);
        }
    }
}
