/*
 * Shows a dialog offering to spend an item to unlock the next story. Show stores the story, item
 * and callback for the use button and replaces both buttons' listeners. Use sends an unlock
 * request to the server and, on response, starts the card modification animation, which receives
 * the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API.Stories;
using Lorderix.API;

namespace Lorderix.Stories
{
    public class UnlockStoryView : MonoBehaviour
    {

        [SerializeField]
        private Text _nextStoryTitle;

        [SerializeField]
        private AsyncTextureLoader _itemImage;

        [SerializeField]
        private Text _itemAmount;

        [SerializeField]
        private Button _useButton;

        [SerializeField]
        private Button _cancelButton;

        private System.Action _callback;

        private Story _story;

        private Item _item;

        public void Show(Story nextStory, Item unlockSubStoryItem, int itemAmount, System.Action callback, System.Action onClickedCancelButton)
        {
            this._callback = callback;
            this._story = nextStory;
            this._item = unlockSubStoryItem;

            this._nextStoryTitle.text = nextStory.DisplayTitle;
            this._itemImage.RequestedAsset = unlockSubStoryItem.FrameImageAsset;
            // The amount is shown with a counter suffix, e.g. 3 becomes "3個".
            this._itemAmount.text = itemAmount + "個";

            // Listeners are replaced rather than added, so reopening the dialog never stacks a
            // second handler.
            this._useButton.onClick.RemoveAllListeners();
            this._useButton.onClick.AddListener(this.OnClickedUseItemButton);

            this._cancelButton.onClick.RemoveAllListeners();
            this._cancelButton.onClick.AddListener(() => onClickedCancelButton());

            this.gameObject.SetActive(true);
        }

        void OnClickedUseItemButton()
        {
            var request = new UnlockSubStoryByItemRequest(this._story.Id, this._item.Id);
            // The stored callback is handed to the animation subcontroller and is not invoked
            // directly here.
            AppSceneController.CommunicateServer(request, (UnlockSubStoryByItemResponse response) =>
            {
                var parameter = CardModificationAnimationSubController.GenerateParameter(response.UserModification, this._callback);
                AppApplication.AddSubController<CardModificationAnimationSubController>(parameter);
            });
        }

    }
}
