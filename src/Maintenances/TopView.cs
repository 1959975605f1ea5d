/*
 * Shows the maintenance screen header and, when details are given, the time range and message.
 * DateTime.MinValue means no time and null means no message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Maintenances
{
    public class TopView : MonoBehaviour
    {
        [SerializeField]
        Text _topText;

        [SerializeField]
        GameObject _maintenanceTextField;

        [SerializeField]
        Text _maintenanceTimeRange;

        [SerializeField]
        Text _maintenanceContent;

        public void Show(string message, DateTime beganAt, DateTime endedAt)
        {
            // With no times and no message, the header grows to size 30, moves to vertical
            // position 0 and the detail field is hidden.
            if (beganAt == DateTime.MinValue && endedAt == DateTime.MinValue && message == null)
            {
                _topText.fontSize = 30;
                var pos = _topText.transform.localPosition;
                _topText.transform.localPosition = new Vector3(pos.x, 0f, pos.z);
                _maintenanceTextField.SetActive(false);
                return;
            }

            // Both times give "start 〜 end", and a start alone gives an undetermined end. Without
            // a start the range is hidden, even if an end is set.
            if (beganAt != DateTime.MinValue && endedAt != DateTime.MinValue)
            {
                _maintenanceTimeRange.text = beganAt.ToString("MM月dd日 HH:mm") + " 〜 " + endedAt.ToString("MM月dd日 HH:mm");
            }
            else if (beganAt != DateTime.MinValue)
            {
                _maintenanceTimeRange.text = beganAt.ToString("MM月dd日 HH:mm") + " 〜 未定";
            }
            else
            {
                _maintenanceTimeRange.gameObject.SetActive(false);
            }

            // A null message leaves the content text unchanged.
            if (message != null)
            {
                _maintenanceContent.text = message;
            }
        }
    }
}
