/*
 * Closes the enclosing header menu when one is an ancestor, otherwise destroys only this button's
 * own object.
 */
using UnityEngine;

namespace Lorderix.CommonHeaders
{
	public class CloseButton : MonoBehaviour
	{
		public void OnClickedCloseButton()
		{
			var menuObject = gameObject.GetComponentInParent<CommonHeaderMenuObjects>();
			if (menuObject != null)
			{
				menuObject.OnClickedCloseButton();
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
