/*
 * Displays the user's CardExpPt value as plain integer text in one label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CommonHeaders
{
	public class GrowPointWindow : MonoBehaviour
	{
		[SerializeField] private Text _growPoint;

		public void Set(User user)
		{
			_growPoint.text = user.CardExpPt.ToString();
		}
	}
}
