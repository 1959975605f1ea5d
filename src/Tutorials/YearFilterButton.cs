/*
 * Tab button for a year filter: Show rebinds the click to one callback, and SelectButton swaps
 * between the selected and unselected tab visuals.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Tutorials
{
    public class YearFilterButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject _selectedTab = null;
        [SerializeField]
        private GameObject _unselectedTab = null;
        [SerializeField]
        private Button _button = null;



        public void Show(Action onClick)
        {
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => { onClick(); });
        }

        /// <summary>
        /// Exactly one of the two tab objects is active after each call.
        /// </summary>
        public void SelectButton(bool select)
        {
            if (select)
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
