/*
 * A tab button for one year filter. Show replaces the click action, and SelectButton switches
 * between the selected and unselected tab objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CharacterRoomIndices
{
    public class YearFilterButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject _selectedTab = null;

        [SerializeField]
        private GameObject _unselectedTab = null;

        [SerializeField]
        private Button _button = null;

        // ボタン設定
        public void Show(Action onClick)
        {
            // Clearing first keeps repeated Show calls from firing more than one action per click.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => onClick());
        }

        // ボタン選択状態
        public void SelectButton(bool select)
        {
            // After this call, exactly one of the two tab objects is active.
            if(select)
            {
                _selectedTab.SetActive(true);
                _unselectedTab.SetActive(false);
            }
            else
            {
                _selectedTab.SetActive(false);
                _unselectedTab.SetActive(true);
            }
        }
    }
}
