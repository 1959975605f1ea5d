/*
 * Shows the character list with year filter tabs and reports the tapped character's id and name to
 * a caller-supplied callback. Show fetches the characters from the server only while none are
 * stored; later calls just reactivate the view. ApplyFilter keeps a pool of row objects that only
 * grows, fills the first rows with the filtered characters, hides the rest and hands the visible
 * rows to the scroll deactivator. SetSelectButton highlights the tab of the current filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorderix.API.Albums;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Albums
{
	public class CharacterListView : MonoBehaviour
	{
		public delegate void OnClickedCharacter(int characterId, string characterName);
		
		[SerializeField]
		private GameObject _itemPrefab = null;
		
		[SerializeField]
		private ScrollRect _scrollRect = null;
		
		[SerializeField]
		private ScrollRectDeactivator _scrollRectDeactivator = null;
		
		[SerializeField]
		private YearFilterButton _allButton = null;

		[SerializeField]
		private YearFilterButton _firstButton = null;
		
		[SerializeField]
		private YearFilterButton _secondButton = null;
		
		[SerializeField]
		private YearFilterButton _thirdButton = null;
		
		private List<Character> _characters;

		private OnClickedCharacter _onClickedCharacter;
		
		private Dictionary<YearType, YearFilterButton> _characterListFilterButtons = new Dictionary<YearType, YearFilterButton>();
		
		private List<CharacterListItem> _listItems = new List<CharacterListItem>();
		
		public void Show(OnClickedCharacter onClickedCharacter)
		{
			// An empty result also counts as not loaded, so the next Show asks the server again.
			if (_characters == null || _characters.Count == 0)
			{
				_characterListFilterButtons = new Dictionary<YearType, YearFilterButton>
				{
					{YearType.All, _allButton},
					{YearType.First, _firstButton},
					{YearType.Second, _secondButton},
					{YearType.Third, _thirdButton}
				};
				
				var request = new GetCharactersRequest();
				AppSceneController.CommunicateServer<GetCharactersResponse>(request, response =>
				{
					_characters = response.Characters;
					// The callback is stored only here, inside the response handler of the first
					// fetch.
					_onClickedCharacter = onClickedCharacter;
					
					foreach (var a in _characterListFilterButtons)
					{
						// The key is copied so each tab's lambda applies its own year.
						YearType filterType = a.Key;
						YearFilterButton filterButton = a.Value;
						filterButton.Show(() => OnClickedFilterButton(filterType));
					}

					ApplyFilter(YearType.All);
				});
				
				// Runs right away, before the response arrives, so the All tab is highlighted
				// while loading.
				SetSelectButton(YearType.All);
			}
			
			gameObject.SetActive(true);
		}

		private void OnClickedFilterButton(YearType filterType)
		{
			ApplyFilter(filterType);
			SetSelectButton(filterType);
		}

		private void SetSelectButton(YearType filterType)
		{
			foreach (var a in _characterListFilterButtons)
			{
				YearType buttonType = a.Key;
				YearFilterButton filterButton = a.Value;
				filterButton.SelectButton(buttonType == filterType);
			}
		}
		
		private List<Character> GetFilteredCharacters(YearType filterType)
		{
			switch (filterType)
			{
				case YearType.First:
				case YearType.Second:
				case YearType.Third:
					return _characters.Where(a => a.YearType == filterType).ToList();
				
				case YearType.All:
					// All and unknown values return the stored list itself, not a copy.
					return _characters;
				
				default:
					return _characters;
			}
		}
		
		private void ApplyFilter(YearType filterType)
		{
			List<Character> filteredCharacters = GetFilteredCharacters(filterType);

			// Grows the pool only when the filter needs more rows than exist; e.g. 10 rows for 4
			// characters creates none.
			for (int i = _listItems.Count; i < filteredCharacters.Count; i++)
			{
				GameObject itemObj = Instantiate(_itemPrefab);
				itemObj.SetActive(true);
				itemObj.transform.SetParent(_scrollRect.content.transform, false);
			
				CharacterListItem item = itemObj.GetComponent<CharacterListItem>();
				_listItems.Add(item);
			}
			
			var scrollRectItems = new List<ScrollRectDeactivatorItem>();
			for (int i = 0; i < _listItems.Count; i++)
			{
				CharacterListItem item = _listItems[i];
				if (i < filteredCharacters.Count)
				{
					item.gameObject.SetActive(true);
					
					Character character = filteredCharacters[i];
					int characterId = character.Id;
					string characterName = character.Name;
					// Id and name are copied into locals so each row's lambda reports its own
					// character.
					item.Show(character, () => _onClickedCharacter(characterId, characterName));
					
					scrollRectItems.Add(item);
				}
				else
				{
					// Surplus rows stay in the pool, hidden, for a later filter that needs them.
					item.gameObject.SetActive(false);
				}
			}
			
			_scrollRectDeactivator.CreateList(scrollRectItems);
			
			var scrollBar = _scrollRect.verticalScrollbar;
			// Moves the vertical scrollbar to the top end: 1 for a bottom-to-top bar, 0 otherwise.
			scrollBar.value = scrollBar.direction == Scrollbar.Direction.BottomToTop ? 1 : 0;
		}
	}
}
