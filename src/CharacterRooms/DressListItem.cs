/*
 * Displays one dress row: the same name in the normal and selected labels, the dress image or a
 * lock icon depending on unlock state, and a click callback. Select switches the row between its
 * selected visuals and its normal visuals.
 */
using UnityEngine;
using UnityEngine.UI;
using GameKit;

namespace Lorderix.CharacterRooms
{
	[RequireComponent(typeof(Button))]
	public class DressListItem : MonoBehaviour
	{
		[SerializeField]
		private Text _dressName;
		[SerializeField]
		private Text _dressNameSelected;
		[SerializeField]
		private Image _lockImage;
		[SerializeField]
		private AsyncTextureLoader _asyncTextureLoader;
		[SerializeField]
		private Image _selectedBackground;
		[SerializeField]
		private GameObject _selectedView;
		[SerializeField]
		private Image _background;
		[SerializeField]
		private GameObject _buttonFrontFrame;

		private Button _button;

		private Button Button
		{
			// The Button is looked up on first use and then cached. RequireComponent ensures the
			// GameObject has one.
			get { return _button ?? (_button = GetComponent<Button>()); }
		}

		public void Set(string name, Asset imageAsset, bool unlocked, System.Action onClick)
		{
			_dressName.text = name;
			_dressNameSelected.text = name;

			if (unlocked)
			{
				_asyncTextureLoader.gameObject.SetActive(true);
				_asyncTextureLoader.RequestedAsset = imageAsset;
				_lockImage.gameObject.SetActive(false);
			}
			else
			{
				// When the dress is locked, the loader is only hidden and no new asset is
				// requested, so it keeps whatever it held from an earlier Set.
				_asyncTextureLoader.gameObject.SetActive(false);
				_lockImage.gameObject.SetActive(true);
			}

			// Old listeners are cleared so that a reused row invokes only the latest callback. A
			// null onClick leaves the button with no listener.
			Button.onClick.RemoveAllListeners();
			if (onClick != null)
			{
				Button.onClick.AddListener(() => onClick());
			}
		}

		/// <summary>
		/// 選択中表示
		/// </summary>
		public void Select(bool enable)
		{
			// When enable is true, the selected view and its background are shown and the front
			// frame and normal background are hidden. When false, the reverse applies.
			_selectedView.SetActive(enable);
			_selectedBackground.gameObject.SetActive(enable);
			_buttonFrontFrame.SetActive(!enable);
			_background.gameObject.SetActive(!enable);
		}
	}
}
