/*
 * Displays a credit count as plain integer text, with no separators or suffix.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CommonHeaders
{
	public class CreditPointWindow : MonoBehaviour
	{
		[SerializeField] private Text _creditPoint;

		public void Set(int value)
		{
			_creditPoint.text = value.ToString();
		}
	}
}
