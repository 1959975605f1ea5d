/*
 * Shows a value against a maximum on a slider. When a label is assigned, it also shows
 * "current/max" unless custom text is given: Set(3, 10) shows 3/10.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
    public class SliderGauge : MonoBehaviour
    {

        [SerializeField] Slider _slider = default;
        [SerializeField] Text _text = default;

        public void Set(int current, int max, string text = null)
        {
            // The maximum is set first because Slider clamps value to its range; setting 15 under
            // an old maximum of 10 would store 10.
            _slider.maxValue = max;
            _slider.value = current;
            // Unity's bool conversion is false for an unassigned or destroyed Text, so the label
            // is optional.
            if(_text)
            {
                if(string.IsNullOrEmpty(text))
                {
                    _text.text = $"{current}/{max}";
                }
                else
                {
                    _text.text = text;
                }
            }
        }
    }

}
