/*
 * Shows a user's BP as a row of lamps plus a countdown to full: all lamps lit and MAX when full,
 * otherwise only the first Bp lamps lit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CommonHeaders
{
	public class BpWindow : MonoBehaviour
	{
		[SerializeField] private Text _timer;
		[SerializeField] private Text _atoText;
		[SerializeField] private GameObject[] _lampImageObjects;

		public void Set(User user)
		{
			_atoText.gameObject.SetActive(!user.BpIsMax);
			if (user.BpIsMax)
			{
				_timer.text = "MAX";
				foreach (var image in _lampImageObjects)
				{
					image.SetActive(true);
				}
			}
			else
			{
				var diff = user.BpWillBeMaxTime - DateTime.Now;
				// Leftover seconds round up to a whole minute, and 60 rounded minutes carry into
				// the hour: 1h 59m 30s gives 60 minutes, so hours becomes 2 and the label reads
				// 02:00.
				var minutes = diff.Minutes + (diff.Seconds > 0 ? 1 : 0);
				var hours = diff.Hours + minutes / 60;
				minutes %= 60;
				_timer.text = String.Format("{0:D2}", hours) + ":" + String.Format("{0:D2}", minutes);
				for (var i = 0; i < _lampImageObjects.Length; i++)
				{
					_lampImageObjects[i].SetActive(i < user.Bp);
				}
			}
		}
	}
}
