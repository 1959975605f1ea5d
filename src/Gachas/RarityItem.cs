/*
 * Shows one rarity row with a label, a provision percentage and one star per rarity step, reusing
 * star instances across calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.Gachas
{
    public class RarityItem : MonoBehaviour
    {
        /// <summary>
        /// Only grows across calls. Surplus icons are deactivated, not destroyed.
        /// </summary>
        private List<GameObject> _rarityIcons = new List<GameObject>();

        [SerializeField]
        GameObject _starIconPrefab;

        [SerializeField]
        Transform _starPivot;

        [SerializeField]
        Text _rarity;

        [SerializeField]
        Text _percent;

        public void Show(int rarity, float probability)
        {
            // Rarity is 1-based: rarity 4 gives index 3, the label "SR" and four stars. Values
            // outside 1..6 are clamped, so 0 shows "N" and 9 shows "MR".
            int index = rarity - 1;

            string[] labels = new string[]
            {
                "N", "R", "HR", "SR", "UR", "MR"
            };

            index = Mathf.Clamp(index, 0, labels.Length - 1);
            _rarity.text = labels[index]; 
            // Probability is a fraction, so 0.035 becomes "3.50%".
            _percent.text = "提供割合：" + (100f * probability).ToString("F2") + "%";

            // Creates only the missing stars; index 3 needs four icons in total.
            while (index >= _rarityIcons.Count)
            {
                var icon = Instantiate(_starIconPrefab);
                icon.transform.SetParent(_starPivot, false);
                _rarityIcons.Add(icon);

            }

            for (int i = 0; i < _rarityIcons.Count; i++)
            {
                _rarityIcons[i].SetActive(i <= index);
            }
        }
    }
}
