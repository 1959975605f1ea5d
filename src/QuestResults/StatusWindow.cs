/*
 * Writes three status values as text: luck and tension as "value/max", and guts as an offset from
 * 50 percent.
 */
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace Lorderix.QuestResults
{
    public class StatusWindow : MonoBehaviour
    {
        [SerializeField]
        private Text _luckValue = null;

        [SerializeField]
        private Text _gutsValue = null;

        [SerializeField]
        private Text _tensionValue = null;

        public void Show(int luck, int luck_max, int tension, int tensionMax, int guts)
        {
            _luckValue.text = luck + "/" + luck_max;
            // Subtracts 50, so guts 65 shows "15%" and guts 40 shows "-10%".
            _gutsValue.text = (guts-50f) + "%";
            _tensionValue.text = tension + "/" + tensionMax;
        }
    }
}
