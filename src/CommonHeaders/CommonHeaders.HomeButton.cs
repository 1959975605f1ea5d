/*
 * Takes the player to the main Mypage view: a MypageController that is already loaded is told to
 * show its main view after the menu closes, otherwise the app switches to a new one opened on
 * ViewType.Main.
 */
using UnityEngine;

namespace Lorderix.CommonHeaders
{
	public class HomeButton : MonoBehaviour
	{
		public void OnClickedHomeButton()
		{
			if (AppApplication.IsLoadedController<MypageController>())
			{
				CloseMenu();
				var mypage = FindObjectOfType<MypageController>();
				mypage.OnClickedMainButton();
			}
			else
			{
				var parameter = MypageController.GenerateParameter(MypageController.ViewType.Main);
				AppApplication.SwitchController<MypageController>(parameter);
			}
		}

		private void CloseMenu()
		{
			var commonHeaderMenuObjects = gameObject.GetComponentInParent<CommonHeaderMenuObjects>();
			if (commonHeaderMenuObjects != null)
			{
				commonHeaderMenuObjects.OnClickedCloseButton();
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
