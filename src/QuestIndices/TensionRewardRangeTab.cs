/*
 * A selectable tab for one tension range. Show stores the range id and click callback and writes a
 * two-line label, SetCurrent swaps the on and off images, and OnClicked hands the stored id back
 * through the callback. Show must run before OnClicked, because the callback is unset until then.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestIndices
{
    [AddComponentMenu("Scripts/Lorderix.QuestIndices/QuestIndices.TensionRewardRangeTab")]
    public class TensionRewardRangeTab : MonoBehaviour
    {
        public int RangeId { get; private set; }
        [SerializeField]
        private Text _tabText;
        [SerializeField]
        private Image _on;
        [SerializeField]
        private Image _off;

        private Action<int> _callback;

        public void Show(int rangeMin, int rangeMax, int rangeId, Action<int> callback)
        {
            RangeId = rangeId;
            _callback = callback;
            var sb = new StringBuilder();
            sb.AppendLine("テンション");
            // The second label line reads min~max, so a range of 10 and 30 gives "10~30".
            sb.Append(rangeMin.ToString() + "~" + rangeMax.ToString());
            _tabText.text = sb.ToString();
        }

        public void SetCurrent(bool current)
        {
            _on.gameObject.SetActive(current);
            _off.gameObject.SetActive(!current);
        }

        public void OnClicked()
        {
            _callback(RangeId);
        }
    }
}
