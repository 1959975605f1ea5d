/*
 * Tab button for a year filter that runs one click action and switches between its selected and
 * unselected visuals.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Albums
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
			// Listeners are cleared first so repeated Show calls never stack handlers.
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(() => onClick());
		}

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
