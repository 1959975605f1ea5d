/*
 * Exposes five footer buttons as public fields for other code to wire up; it adds no behavior of
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
	public class FooterMenuView : MonoBehaviour
	{
		[SerializeField]
		public Button homeBtn;
		[SerializeField]
		public Button cardBtn;
		[SerializeField]
		public Button gachaBtn;
		[SerializeField]
		public Button shopBtn;
		[SerializeField]
		public Button questBtn;
	}
}
