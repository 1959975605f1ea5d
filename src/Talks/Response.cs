/*
 * Fills one response row in a talk thread. It compares the author's user id with the current
 * user's id to pick the right-hand or left-hand layout, loads the matching icon, and shows either
 * a text balloon or a stamp image. Set must run before OnClickedUserIcon, because the profile that
 * method opens uses the author id that Set stores. The remove button appears only for the viewer's
 * own responses that are not removed and that were given a callback, and it is moved under
 * whichever element is visible.
 */
using Lorderix.Structures;
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Lorderix.Talks
{
    /// <summary>
    /// トーク画面-レスポンス
    /// </summary>
    public class Response : MonoBehaviour
    {
        [SerializeField]
        private Button _removeButton;
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _date;
        [SerializeField]
        private GameObject _right;
        [SerializeField]
        private GameObject _left;
        [SerializeField]
        private AsyncTextureLoader _rightCharacter;
        [SerializeField]
        private AsyncTextureLoader _leftCharacter;
        [SerializeField]
        private AsyncTextureLoader _rightStamp;
        [SerializeField]
        private AsyncTextureLoader _leftStamp;
        [SerializeField]
        private Transform _rightBalloon;
        [SerializeField]
        private Transform _leftBalloon;
        /// <summary>
        /// Stays null until Set runs, and OnClickedUserIcon passes it on as is.
        /// </summary>
        private string _authorUserId;
        public void Set(string authorUserName
            , int iconCardId
            , bool iconCardEvolved
            , bool iconCardSpecial
            , string message
            , ITalkResponse response
            , Action onClickedRemoveButton)
        {
            _authorUserId = response.AuthorUserId;
            // Own responses go on the right. Only one side's root is active, so only that side's
            // character loader gets an asset below.
            var onRight = response.AuthorUserId == UserService.SharedInstance.User.Id;
            // Both balloons are switched back on first, because a stamp response turns them off
            // and the same row may later be set with a text response.
            _rightBalloon.gameObject.SetActive(true);
            _leftBalloon.gameObject.SetActive(true);
            _right.SetActive(onRight);
            _left.SetActive(!onRight);
            if (onRight)
            {
                _rightCharacter.RequestedAsset = Card.GetSquareFrameImageAsset(iconCardId, iconCardEvolved, iconCardSpecial);
            }
            else
            {
                _leftCharacter.RequestedAsset = Card.GetSquareFrameImageAsset(iconCardId, iconCardEvolved, iconCardSpecial);
            }
            _name.text = authorUserName;
            _date.text = response.UpdatedAt.ToString("yyyy年MM月dd日 HH:mm");
            _message.text = message;
            // The stamps and the remove button start hidden and are shown again only in the branch
            // that needs them, so a removed response keeps its text balloon and gets no button.
            _rightStamp.gameObject.SetActive(false);
            _leftStamp.gameObject.SetActive(false);
            _removeButton.gameObject.SetActive(false);
            if (!response.Removed)
            {
                // A positive stamp id marks a stamp response: the text is cleared and both
                // balloons are hidden, leaving only the stamp image on the author's side.
                if (response.StampId > 0)
                {
                    _message.text = string.Empty;
                    _rightBalloon.gameObject.SetActive(false);
                    _leftBalloon.gameObject.SetActive(false);
                    _rightStamp.gameObject.SetActive(onRight);
                    _leftStamp.gameObject.SetActive(!onRight);
                    if (onRight)
                    {
                        _rightStamp.RequestedAsset = Stamp.GetImageAsset(response.StampId);
                    }
                    else
                    {
                        _leftStamp.RequestedAsset = Stamp.GetImageAsset(response.StampId);
                    }
                }
                // With no callback, no button appears, even for the viewer's own response.
                if (onRight && onClickedRemoveButton != null)
                {
                    _removeButton.gameObject.SetActive(true);
                    if (response.StampId > 0)
                    {
                        // SetParent with false keeps the button's local position, so it sits at
                        // the same offset from the stamp or balloon it is attached to.
                        _removeButton.transform.SetParent(_rightStamp.transform, false);
                    }
                    else
                    {
                        _removeButton.transform.SetParent(_rightBalloon, false);
                    }
                    // Old listeners are cleared so a reused row never triggers an earlier
                    // response's removal.
                    _removeButton.onClick.RemoveAllListeners();
                    _removeButton.onClick.AddListener(() => { onClickedRemoveButton(); });
                }
            }
        }
        public void OnClickedUserIcon()
        {
            AppApplication.AddSubController<UserProfileController>(UserProfileController.GenerateParameter(_authorUserId), null);
        }
    }
}
