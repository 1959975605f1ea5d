/*
 * Shows one reward from a ViewContent: image through the AsyncTextureLoader, name, amount with
 * suffix and description; the close button hides the view and then runs the caller's action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.Structures;

namespace Lorderix.Stories
{
    public class RewardView : MonoBehaviour
    {
        [SerializeField]
        private AsyncTextureLoader _image;

        [SerializeField]
        private Text _name;

        [SerializeField]
        private Text _amount;

        [SerializeField]
        private Text _description;

        [SerializeField]
        private Button _closeButton;

        public void Show(ViewContent viewContent, Action onClickCloseButton)
        {
            gameObject.SetActive(true);

            _image.RequestedAsset = viewContent.ImageAsset;
            _name.text = viewContent.DisplayName;
            _amount.text = viewContent.AmountWithSuffix;
            _description.text = viewContent.Description;

            // Clearing first drops handlers from earlier Show calls; listeners run in order, so
            // the view hides before onClickCloseButton, which must be non-null.
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(Hide);
            _closeButton.onClick.AddListener(() => onClickCloseButton());
        }

        void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
