/*
 * Keeps a header bar in sync with the current user every frame and handles its buttons. LateUpdate
 * reads the User and the credit from UserService and passes them to whichever of the four status
 * windows are assigned. The handlers toggle a menu instance, show or hide the heal-type window,
 * and start an item-use sub controller for St or Bp unless that value is already full.
 */
using UnityEngine;

namespace Lorderix
{
	public class CommonHeader : MonoBehaviour
	{
		[SerializeField] private CommonHeaders.BpWindow _bpWindow;
		[SerializeField] private CommonHeaders.StWindow _stWindow;
		[SerializeField] private CommonHeaders.GrowPointWindow _growPointWindow;
		[SerializeField] private CommonHeaders.CreditPointWindow _creditPointWindow;
		[SerializeField] private GameObject _menuPrefab;
		[SerializeField] private RectTransform _menuRoot;
		[SerializeField] private GameObject _selectHealTypeWindow;
		/// <summary>
		/// Cached copy of the service's User, written only in LateUpdate; the heal handlers read
		/// it, so a LateUpdate must have seen a non-null User before they run.
		/// </summary>
		private User _user;
		private GameObject _menuObject;

		/// <summary>
		/// Windows refresh every frame while the service holds a non-null User, so changes made
		/// inside the same User object are picked up as well.
		/// </summary>
		private void LateUpdate()
		{
			if (GameKit.SingletonInstance<UserService>.SharedInstance.User != null)
			{
				_user = GameKit.SingletonInstance<UserService>.SharedInstance.User;
				// Each window is optional; Unity's bool check skips any that are unassigned or
				// destroyed.
				if (_bpWindow)
				{
					_bpWindow.Set(_user);
				}
				if (_stWindow)
				{
					_stWindow.Set(_user);
				}
				if (_growPointWindow)
				{
					_growPointWindow.Set(_user);
				}
				if (_creditPointWindow)
				{
					_creditPointWindow.Set(GameKit.SingletonInstance<UserService>.SharedInstance.Credit);
				}
			}
		}

		public void OnClickedBackButton()
		{
			GameKit.Service<BackKeyService>.SharedInstance.Execute();
		}

		public void OnClickedMenuButton()
		{
			// Unity's check is false for a destroyed object, so a menu destroyed elsewhere counts
			// as closed and the next click builds a fresh one.
			if (_menuObject)
			{
				Destroy(_menuObject);
			}
			else
			{
				_menuObject = Instantiate(_menuPrefab);
				_menuObject.transform.SetParent(_menuRoot, false);
			}
		}

		public void OnClickedOpenSelectHealTypeWindowButton()
		{
			_selectHealTypeWindow.SetActive(true);
		}

		public void OnClickedHealStButton()
		{
			if (_user.StIsMax)
			{
				ModalDialog.ShowOK("確認", "APはMAXです", null);
				return;
			}
			GameKit.ControllerParameter parameter = ItemUseController.GenerateParameter(ItemUseType.HealSt, null, null);
			AppApplication.AddSubController<ItemUseController>(parameter);
		}

		public void OnClickedHealBpButton()
		{
			if (_user.BpIsMax)
			{
				ModalDialog.ShowOK("確認", "BPはMAXです", null);
				return;
			}
			GameKit.ControllerParameter parameter = ItemUseController.GenerateParameter(ItemUseType.HealBp, null, null);
			AppApplication.AddSubController<ItemUseController>(parameter);
		}

		public void OnClickedCloseSelectHealTypeWindowButton()
		{
			_selectHealTypeWindow.SetActive(false);
		}
	}
}
