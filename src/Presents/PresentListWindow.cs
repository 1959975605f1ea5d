/*
 * Drives the present list screen in two steps. The five-callback Show stores the receive and
 * paging actions, and the list Show then rebuilds the scroll content with one PresentListItem per
 * present, handing each the stored receive callback. The callbacks must therefore be stored before
 * the list is shown, or every row's receive button is disabled. The public OnClicked methods
 * forward to the stored paging actions. SetInteractableButton switches the receive holder and all
 * four paging buttons together.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Lorderix.Structures;
using UnityEngine.SceneManagement;
using GameKit;
using UnityEngine.UI;
using Lorderix.API.Presents;

namespace Lorderix.Presents
{
    /// <summary>
    /// プレゼント一覧画面全体を操作する。
    /// </summary>
    public class PresentListWindow : MonoBehaviour
    {
        /// <summary>
        /// スクロールオブジェクト。
        /// </summary>
        [SerializeField]
        private ScrollRect _scrollRect;

        /// <summary>
        /// プレゼント一覧画面のプレハブ。
        /// </summary>
        [SerializeField]
        private GameObject _itemPrefab;

        /// <summary>
        /// 「受け取る」ボタンを保持するオブジェクトを保持する。
        /// </summary>
        [SerializeField]
        private GameObject _receiveButton;

        /// <summary>
        /// 一番上へボタン。
        /// </summary>
        [SerializeField]
        private Button _topButton;

        /// <summary>
        /// 前へボタン。
        /// </summary>
        [SerializeField]
        private Button _prevButton;

        /// <summary>
        /// 次へボタン。
        /// </summary>
        [SerializeField]
        private Button _nextButton;

        /// <summary>
        /// 一番下へボタン。
        /// </summary>
        [SerializeField]
        private Button _endButton;

        /// <summary>
        /// 「受け取る」ボタンを押下した時のコールバック。
        /// </summary>
        private Action<ViewPresent> _onClickedReceiveButton; 

        /// <summary>
        /// 「先頭ボタン」を押下した時のコールバック。
        /// </summary>
        private Action _onClickedFirstButton;

        /// <summary>
        /// 「前へ」ボタンを押下した時のコールバック。
        /// </summary>
        private Action _onClickedPrevButton;

        /// <summary>
        /// 「次へ」ボタンを押下した時のコールバック。
        /// </summary>
        private Action _onClickedNextButton;

        /// <summary>
        /// 「末尾ボタン」を押下した時のコールバック。
        /// </summary>
        private Action _onClickedLastButton;

        /// <summary>
        /// プレゼント一覧画面を表示する。
        /// </summary>
        /// <param name="onClickedReceiveButton">「受け取る」ボタン押下コールバック。</param>
        /// <param name="onClickedFirstButton">「先頭ボタン」押下コールバック。</param>
        /// <param name="onClickedPrevButton">「前へ」ボタン押下コールバック。</param>
        /// <param name="onClickedNextButton">「次へ」ボタン押下コールバック。</param>
        /// <param name="onClickedLastButton">「末尾ボタン」押下コールバック。</param>
        public void Show(Action<ViewPresent> onClickedReceiveButton, Action onClickedFirstButton, Action onClickedPrevButton, Action onClickedNextButton, Action onClickedLastButton)
        {
            // Both Show overloads read these fields; a second call replaces all five.
            this._onClickedReceiveButton = onClickedReceiveButton;
            this._onClickedFirstButton = onClickedFirstButton;
            this._onClickedNextButton = onClickedNextButton;
            this._onClickedPrevButton = onClickedPrevButton;
            this._onClickedLastButton = onClickedLastButton;
        }

        /// <summary>
        /// プレゼント一覧画面を表示する。
        /// </summary>
        /// <param name="presents">プレゼント。</param>
        public void Show(List<ViewPresent> presents)
        {
            // Unity's Destroy takes effect at the end of the frame, so the old rows stay in the
            // content for the rest of this frame and the loop can enumerate the children while
            // destroying them.
            foreach(Transform item in _scrollRect.content)
            {
                Destroy(item.gameObject);
            }

            foreach(ViewPresent present in presents)
            {
                // Each row is appended as the last child of the content, so sibling order follows
                // the list order.
                GameObject obj = Instantiate(_itemPrefab);
                // Passing false keeps the prefab's local position, rotation and scale instead of
                // preserving its world transform under the new parent.
                obj.transform.SetParent(_scrollRect.content, false);
                // The prefab must carry a PresentListItem; otherwise pli is null and the Set call
                // throws.
                PresentListItem pli = obj.GetComponent<PresentListItem>();
                // If the receive callback was never stored or was null, the item disables its
                // receive button.
                pli.Set(present, this._onClickedReceiveButton);
            }

            // With the scrollbar's default bottom-to-top direction, 1 is the top, so each refresh
            // starts at the first row; an empty list still resets the scrollbar.
            this._scrollRect.verticalScrollbar.value = 1;
        }

        /// <summary>
        /// 「先頭ボタン」の押下コールバックを実行する。
        /// </summary>
        public void OnClickedFirstButton()
        {
            // Throws NullReferenceException if the stored action is null, for example when the
            // five-callback Show has not run; the same holds for the other three forwarders.
            this._onClickedFirstButton();
        }

        /// <summary>
        /// 「前へボタン」の押下コールバックを実行する。
        /// </summary>
        public void OnClickedPrevButton()
        {
            this._onClickedPrevButton();
        }
        /// <summary>
        /// 「次へボタン」の押下コールバックを実行する。
        /// </summary>
        public void OnClickedNextButton()
        {
            this._onClickedNextButton();
        }

        /// <summary>
        /// 「末尾ボタン」の押下コールバックを実行する。
        /// </summary>
        public void OnClickedLastButton()
        {
            this._onClickedLastButton();
        }

        /// <summary>
        /// ボタンの押せる・押せないを切り替える。
        /// </summary>
        /// <param name="isInteractable">ボタンが押せるか押せないか。true:押せる、false:押せない。</param>
        public void SetInteractableButton(bool isInteractable)
        {
            // Both branches apply one and the same state to all five controls; the receive holder
            // is hidden rather than disabled.
            if(isInteractable)
            {
                _receiveButton.SetActive(true);

                _topButton.interactable = true;
                _prevButton.interactable = true;
                _nextButton.interactable = true;
                _endButton.interactable = true;
            }
            else
            {
                _receiveButton.SetActive(false);

                _topButton.interactable = false;
                _prevButton.interactable = false;
                _nextButton.interactable = false;
                _endButton.interactable = false;
            }
        }
    }
}
