/*
 * Displays a category name and its last-tension message in two text fields, both set together by
 * Show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.QuestResults
{
    public class CategoryItem : MonoBehaviour
    {
        [SerializeField]
        private Text _categoryName;
        [SerializeField]
        private Text _lastTension;

        public void Show(string categoryName, string lastTensionMessage)
        {
            _categoryName.text = categoryName;
            _lastTension.text = lastTensionMessage;
        }
    }
}
