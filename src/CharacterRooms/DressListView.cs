/*
 * Lets the player preview and save a character's full-size dress, mini dress or room background
 * from a scrolling list. Show stores the unlock maps and the saved choices, builds the mini Live2D
 * model and fills the list for the full-size dress tab. Switching tabs rebuilds the list through
 * CreateItems, which always clears the old items first. Tapping an unlocked item previews it at
 * once and records it as current, while tapping a locked item shows its unlock condition instead.
 * The done button saves only the open tab's choice, and cancel goes through Finish, which puts the
 * full-size dress and background back to the saved ones.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using GameKit;
using Lorderix.API.CharacterRooms;
using Lorderix.Structures;
using Lorderix.Tutorials;

namespace Lorderix.CharacterRooms
{
	public class DressListView : MonoBehaviour
	{
		/// <summary>
		/// Tab being edited; each value selects which prefab and which map CreateItems uses.
		/// Background has no branch in ChangeDressChangeType's model switch, so whichever model was
		/// visible stays visible.
		/// </summary>
		public enum DressChangeType
		{
			Default,
			Mini,
			Background,
		}
		
		[SerializeField] private ScrollRect _scrollRect;
		[SerializeField] private GameObject _defaultDressItemPrefab;
		[SerializeField] private GameObject _miniDressItemPrefab;
		[SerializeField] private GameObject _backgroundItemPrefab;
		[SerializeField] private Sprite _buttonDefaultSprite;
		[SerializeField] private Sprite _buttonSelectSprite;
		[SerializeField] private Button _doneButton;
		[SerializeField] private Button _cancelButton;
		[SerializeField] private Button _miniMotionButton;
		[SerializeField] private CharacterController _miniLive2dController;
		/// <summary>
		/// Items in the visible list only; CreateItems clears and refills it, so
		/// SetSelectedDressItem walks just the current tab.
		/// </summary>
		private List<DressListItem> _dressListItems = new List<DressListItem>();
		[SerializeField] private Toggle _startToggle;

		private DressChangeType _currentDressChangeType;
		
		/// <summary>
		/// Dress to unlocked flag; entries with GroupTypeId 0 feed the full-size tab and
		/// GroupTypeId 1 the mini tab.
		/// </summary>
		private Dictionary<CharacterRoomDress, bool> _dressUnlockedMap;
		private Dictionary<CharacterRoomBackground, bool> _backgroundUnlockedMap;
		private List<string> _miniMotionNames;

		/// <summary>
		/// Saved choices: they mark the highlighted item in each list and are what Finish restores.
		/// They change only inside the done button's response callbacks.
		/// </summary>
		private CharacterRoomDress _originalDefaultDress;
		private CharacterRoomDress _originalMiniDress;
		private CharacterRoomBackground _originalBackground;

		/// <summary>
		/// Choices being previewed; the done button sends these.
		/// </summary>
		private CharacterRoomDress _currentDefaultDress;
		private CharacterRoomBackground _currentBackground;
		private CharacterRoomDress _currentMiniDress;
		
		private UserCharacter _userCharacter;
		
		private CharacterController _defaultLive2dController;

		private Action<CharacterRoomBackground> _changeBackgroundAction;
		private Action _completion;

		/// <summary>
		/// Reapplied after showing the mini model and after each mini dress change.
		/// </summary>
		private float MiniLive2dScale => 0.8f;
		
		public void Show(
			CharacterController defaultLive2dController,
			CharacterRoomBackground currentBackground,
			Character character,
			UserCharacter userCharacter,
			Dictionary<CharacterRoomDress, bool> dressUnlockedMap,
			Dictionary<CharacterRoomBackground, bool> backgroundUnlockedMap,
			List<string> miniMotionNames,
			Action<CharacterRoomBackground> changeBackgroundAction,
			Action completion)
		{
			_changeBackgroundAction = changeBackgroundAction;
			
			_defaultLive2dController = defaultLive2dController;
			
			_userCharacter = userCharacter;
			_dressUnlockedMap = dressUnlockedMap;
			_backgroundUnlockedMap = backgroundUnlockedMap;
			_miniMotionNames = miniMotionNames;

			// Falls back to the first group-0 dress when the user's DressId has no match; First
			// throws if the map has no group-0 dress at all.
			_originalDefaultDress = _dressUnlockedMap.Keys.FirstOrDefault((a) => a.Id == userCharacter.DressId) ??
									_dressUnlockedMap.Keys.First((x) => x.GroupTypeId == 0);
			_originalMiniDress = _dressUnlockedMap.Keys.FirstOrDefault((a) => a.Id == userCharacter.MiniDressId) ??
								 _dressUnlockedMap.Keys.First((x) => x.GroupTypeId == 1);
			
			_originalBackground = currentBackground;
			
			_currentDefaultDress = _originalDefaultDress;
			_currentMiniDress = _originalMiniDress;
			_currentBackground = _originalBackground;
			
			_completion = completion;

			_miniLive2dController.Set(character, _currentMiniDress, 0, -80);
			_miniLive2dController.MoveCharacter(1f, 0.2f);

			// Set before the first build so a later tap on the full-size tab hits the same-type
			// check in ChangeDressChangeType and does nothing.
			_currentDressChangeType = DressChangeType.Default;
			CreateItems(_currentDressChangeType);

			// Show can run again on the same view, so old listeners are removed to keep one save
			// and one cancel handler.
			_doneButton.onClick.RemoveAllListeners();
			_doneButton.onClick.AddListener(() => { OnClickedDetemineButton(); });
			
			_cancelButton.onClick.RemoveAllListeners();
			_cancelButton.onClick.AddListener(() => { Finish(); });

			gameObject.SetActive(true);
			_startToggle.isOn = true;
		}

		/// <summary>
		/// Clears the list, destroys the mini model, restores the full-size dress only if it was
		/// changed, shows that model and reapplies the saved background. The completion is nulled
		/// after its one call so it cannot run twice.
		/// </summary>
		private void Finish()
		{
			DestoryItems();

			_miniLive2dController.DestroyLive2d();
			if (_originalDefaultDress != _currentDefaultDress)
			{
				_defaultLive2dController.TryChangeDress(_originalDefaultDress);
			}

			_defaultLive2dController.Show();
			_changeBackgroundAction(_originalBackground);
			
			gameObject.SetActive(false);
			
			if (_completion != null)
			{
				_completion();
				_completion = null;
			}
		}
		
		public void OnClickedNormalButton()
		{
			ChangeDressChangeType(DressChangeType.Default);
		}
		
		public void OnClickedTinyButton()
		{
			ChangeDressChangeType(DressChangeType.Mini);
		}
		
		public void OnClickedBackgroundButton()
		{
			ChangeDressChangeType(DressChangeType.Background);
		}

		public void ChangeDressChangeType(DressChangeType dressChangeType)
		{
			// Reselecting the open tab returns here, so the list is not rebuilt.
			if (dressChangeType == _currentDressChangeType)
			{
				return;
			}

			switch (dressChangeType)
			{
				case DressChangeType.Default:
					_defaultLive2dController.Show();
					_miniLive2dController.Hide();
					break;
				case DressChangeType.Mini:
					_defaultLive2dController.Hide();
					_miniLive2dController.Show();
					_miniLive2dController.SetScale(MiniLive2dScale);
					break;
			}

			// The motion button only appears on the mini tab, where the mini model is shown.
			_miniMotionButton.gameObject.SetActive(dressChangeType == DressChangeType.Mini);
			_currentDressChangeType = dressChangeType;
			
			CreateItems(_currentDressChangeType);
		}
		
		public void OnClickedMiniMotionButton()
		{
			// The int overload of Random.Range excludes the upper bound, so the index stays inside
			// the list.
			var index = UnityEngine.Random.Range(0, _miniMotionNames.Count);
			_miniLive2dController.PlayMotion(_miniMotionNames[index]);
		}

		/// <summary>
		/// Each click closure captures its own dress and unlocked flag. The highlighted item is the
		/// saved choice, not the current preview, so returning to a tab highlights what is saved.
		/// </summary>
		private void CreateItems(DressChangeType dressChangeType)
		{
			DestoryItems();
			
			switch (dressChangeType)
			{
				case DressChangeType.Default:
					foreach (var kvp in _dressUnlockedMap.Where(a => a.Key.GroupTypeId == 0))
					{
						var dress = kvp.Key;
						var unlocked = kvp.Value;
						CreateDefaultDressItem(
							dress.DisplayName,
							CharacterRoomDress.GetDefaultImageAsset(dress.Id.ToString()),
							unlocked,
							dress.Id == _originalDefaultDress.Id,
							() =>
							{
								if (unlocked)
								{
									_defaultLive2dController.TryChangeDress(dress);
									_currentDefaultDress = dress;
								}
								else
								{
									// A locked item opens a dialog with its unlock text instead of
									// changing the preview.
									ModalDialog.ShowOK("解放条件", dress.UnlockConditionText, null, ModalDialog.SizeType.S);
								}
							});
					}

					break;
				case DressChangeType.Mini:
					foreach (var kvp in _dressUnlockedMap.Where(a => a.Key.GroupTypeId == 1))
					{
						var dress = kvp.Key;
						var unlocked = kvp.Value;
						CreateMiniDressItem(
							dress.DisplayName,
							CharacterRoomDress.GetMiniImageAsset(dress.Id.ToString()),
							unlocked,
							dress.Id == _originalMiniDress.Id,
							() =>
							{
								if (unlocked)
								{
									_miniLive2dController.TryChangeDress(dress);
									_miniLive2dController.SetScale(MiniLive2dScale);
									_currentMiniDress = dress;
								}
								else
								{
									ModalDialog.ShowOK("解放条件", dress.UnlockConditionText, null, ModalDialog.SizeType.S);
								}
							});
					}

					break;
				case DressChangeType.Background:
					foreach (var kvp in _backgroundUnlockedMap)
					{
						var background = kvp.Key;
						var unlocked = kvp.Value;
						CreateBackgroundItem(
							background.DisplayName,
							background.Asset,
							unlocked,
							background.Id == _originalBackground.Id,
							() =>
							{
								if (unlocked)
								{
									// The background preview goes through the callback given to
									// Show, so the caller applies it.
									_changeBackgroundAction(background);
									_currentBackground = background;
								}
								else
								{
									ModalDialog.ShowOK("解放条件", background.UnlockConditionText, null, ModalDialog.SizeType.S);
								}
							});
					}

					break;
			}
		}

		private void CreateBackgroundItem(string name, Asset imageAsset, bool unlocked, bool selected, Action onClick)
		{
			var obj = Instantiate(_backgroundItemPrefab);
			obj.transform.SetParent(_scrollRect.content, false);
			CreateItem(name, imageAsset, unlocked, selected, obj.GetComponent<DressListItem>(), onClick);
		}
		
		private void CreateMiniDressItem(string name, Asset imageAsset, bool unlocked, bool selected, Action onClick)
		{
			var obj = Instantiate(_miniDressItemPrefab);
			obj.transform.SetParent(_scrollRect.content, false);
			CreateItem(name, imageAsset, unlocked, selected, obj.GetComponent<DressListItem>(), onClick);
		}
		
		private void CreateDefaultDressItem(string name, Asset imageAsset, bool unlocked, bool selected, Action onClick)
		{
			var obj = Instantiate(_defaultDressItemPrefab);
			obj.transform.SetParent(_scrollRect.content, false);
			CreateItem(name, imageAsset, unlocked, selected, obj.GetComponent<DressListItem>(), onClick);
		}

		/// <summary>
		/// Wraps the caller's click so that an unlocked item becomes the only selected one before
		/// the preview runs. Locked items leave the selection as it was.
		/// </summary>
		private void CreateItem(string name, Asset imageAsset, bool unlocked, bool selected, DressListItem item, Action onClick)
		{
			item.Set(name, imageAsset, unlocked, () =>
			{
				if (unlocked)
				{
					SetSelectedDressItem(item);
				}

				onClick?.Invoke();
			});
			item.Select(selected);
			
			_dressListItems.Add(item);
		}

		private void SetSelectedDressItem(DressListItem selectItem)
		{
			foreach (var dressItem in _dressListItems)
			{
				// With three items and the second tapped, Select receives false, true, false.
				dressItem.Select(dressItem == selectItem);
			}
		}

		private void DestoryItems()
		{
			// Unity's Destroy takes effect at the end of the frame, so destroying children while
			// iterating content is allowed.
			_dressListItems.Clear();
			foreach (Transform childTransform in _scrollRect.content)
			{
				GameObject.Destroy(childTransform.gameObject);
			}
		}
		
		/// <summary>
		/// Saves only the open tab; previews made on other tabs are not sent. The saved choice is
		/// replaced inside the response callback, so until it runs, Finish would still restore the
		/// older value.
		/// </summary>
		private void OnClickedDetemineButton()
		{
			switch (_currentDressChangeType)
			{
				case DressChangeType.Default:
					var testUpdateDressRequest = new UpdateDressRequest(_userCharacter.CharacterId, _currentDefaultDress);
					AppSceneController.CommunicateServer<UpdateDressResponse>(testUpdateDressRequest, (response) =>
					{
						_originalDefaultDress = _currentDefaultDress;
					});
					break;
				case DressChangeType.Mini:
					var testULiveUpdateModeApiRequest = new UpdateDressRequest(_userCharacter.CharacterId, _currentMiniDress);
					AppSceneController.CommunicateServer<UpdateDressResponse>(testULiveUpdateModeApiRequest, (response) =>
					{
						_originalMiniDress = _currentMiniDress;
					});
					break;
				case DressChangeType.Background:
					var lifeContentApiRequest = new UpdateBackgroundRequest(_currentBackground);
					AppSceneController.CommunicateServer<UpdateBackgroundResponse>(lifeContentApiRequest, (response) =>
					{
						_originalBackground = _currentBackground;
					});
					break;
			}
		}
	}
}
