/*
 * Shows a user's St as a value over the service's MaxSt, a fill gauge and a countdown to full.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.CommonHeaders
{
	public class StWindow : MonoBehaviour
	{
		[SerializeField] private Text _value;
		[SerializeField] private Text _timer;
		[SerializeField] private Text _atoText;
		[SerializeField] private Slider _gaugeSlider;

		public void Set(User user)
		{
			_value.text = user.St + "/" + GameKit.SingletonInstance<UserService>.SharedInstance.MaxSt;
			// The cast to float comes before the division so integer division does not truncate:
			// St 30 of MaxSt 120 gives 0.25.
			_gaugeSlider.value = (float)user.St / GameKit.SingletonInstance<UserService>.SharedInstance.MaxSt;
			_atoText.gameObject.SetActive(!user.StIsMax);
			if (user.StIsMax)
			{
				_timer.text = "MAX";
			}
			else
			{
				var diff = user.StWillBeMaxTime - DateTime.Now;
				// Same rounding as the BP timer: leftover seconds add a minute, and 60 minutes
				// carry into hours.
				var minutes = diff.Minutes + (diff.Seconds > 0 ? 1 : 0);
				var hours = diff.Hours + minutes / 60;
				minutes %= 60;
				_timer.text = String.Format("{0:D2}", hours) + ":" + String.Format("{0:D2}", minutes);
			}
		}
	}
}
