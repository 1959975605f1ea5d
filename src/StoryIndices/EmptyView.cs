/*
 * Placeholder panel that shows the owned count of sub-story unlock items as plain digits and is
 * hidden by deactivating its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.StoryIndices
{
    public class EmptyView : MonoBehaviour
    {
        [SerializeField] private Text _unlockSubStoryItemAmountText;
        public void Show(int unlockSubStoryItemAmount)
        {
            _unlockSubStoryItemAmountText.text = unlockSubStoryItemAmount.ToString();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
