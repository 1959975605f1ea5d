/*
 * Fills one row of the present list from a ViewPresent and wires up its receive button. Set stores
 * the present and copies its name, message, amount and two dates into the text fields. It hands
 * the image asset to the texture loader. It then either registers a click handler that passes the
 * stored present to the caller's callback or, when no callback is given, makes the button
 * non-interactable.
 */
using System;
using UnityEngine;
using Lorderix.Structures;
using UnityEngine.SceneManagement;
using GameKit;
using UnityEngine.UI;

namespace Lorderix.Presents
{
    /// <summary>
    /// プレゼント一覧の個別のアイテム
    /// </summary>
    public class PresentListItem : MonoBehaviour
    {
        /// <summary>
        /// プレゼントの名称。
        /// </summary>
        [SerializeField]
        private Text _name;

        /// <summary>
        /// プレゼントの詳細。
        /// </summary>
        [SerializeField]
        private Text _message;

        /// <summary>
        /// 数量。
        /// </summary>
        [SerializeField]
        private Text _amount;

        /// <summary>
        /// プレゼント付与日時。
        /// </summary>
        [SerializeField]
        private Text _createdAt;

        /// <summary>
        /// プレゼント受け取り期限。
        /// </summary>
        [SerializeField]
        private Text _expireAt;

        /// <summary>
        /// プレゼントのテクスチャローダー。
        /// </summary>
        [SerializeField]
        private AsyncTextureLoader _textureLoader;

        /// <summary>
        /// プレゼント受け取りボタン。
        /// </summary>
        [SerializeField]
        private Button _receiveButton;

        /// <summary>
        /// プレゼント。
        /// </summary>
        /// <value></value>
        public ViewPresent Present 
        {
            // Assigned only by Set; the receive button handler reads it at click time.
            get;
            private set;
        }

        /// <summary>
        /// プレゼント一覧の個別のアイテムを設定する。
        /// </summary>
        /// <param name="present">プレゼント。</param>
        /// <param name="onClickedReceiveButton">「受け取る」ボタン押下コールバック。</param>
        public void Set(ViewPresent present, Action<ViewPresent> onClickedReceiveButton)
        {
            Present = present;
            _name.text = present.ViewContent.DisplayName;
            _message.text = present.UserPresent.Message;
            _amount.text = present.ViewContent.AmountWithSuffix;
            // The shown date comes from UpdatedAt; the "yyy" year pattern prints at least three
            // digits, so a four-digit year prints in full.
            _createdAt.text = present.UserPresent.UpdatedAt.ToString("yyy年MM月dd日 HH:mm");
            // Days is the whole-day part of the remaining TimeSpan, truncated toward zero: 2 days
            // 23 hours left shows 2, anything under a day shows 0, and a passed deadline gives
            // zero or a negative count. Local time is used.
            _expireAt.text = "受け取り期限：あと" + (present.UserPresent.WillDestroyTime - System.DateTime.Now).Days + "日";

            _textureLoader.RequestedAsset = present.ViewContent.ImageAsset;

            if(onClickedReceiveButton != null)
            {
                // AddListener appends to whatever handlers the button already has. The lambda
                // reads this.Present rather than the argument, so it passes the present held when
                // the button is clicked.
                _receiveButton.onClick.AddListener(
                    () => 
                {
                    onClickedReceiveButton.Invoke(this.Present);
                });
            }
            else
            {
                // A null callback leaves the row visible but unclickable.
                _receiveButton.interactable = false;
            }
        }


    }
}
