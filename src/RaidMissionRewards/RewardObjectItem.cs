/*
 * Shows one reward entry with its name and an asynchronously loaded icon. When the name has a
 * bracketed prefix, the text is split onto two lines after the first closing bracket. SetSeparator
 * toggles the divider that the parent row uses between groups of entries.
 */
using System;
using GameKit;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.RaidMissionRewards
{
    /// <summary>
    /// レイドミッション報酬一覧画面の 1 要素において報酬アイテムの画像と名前を表示する
    /// </summary>
    public class RewardObjectItem : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField]
        private AsyncTextureLoader _itemIcon; // 報酬アイテムの画像
        [SerializeField]
        private Text _name; // 報酬アイテムの名前
        [SerializeField]
        private GameObject _separator; // 報酬アイテム同士の区切り線
        #endregion

        #region Methods

        /// <summary>
        /// 非同期で 報酬アイテムの名前と画像を設定する
        /// </summary>
        /// <param name="name">報酬アイテムの名前</param>
        /// <param name="imageAsset">報酬アイテムの画像を非同期で読み込むために利用する</param>
        public void Show(string name, Asset imageAsset)
        {
            // 報酬アイテムが条件で変動する場合、"[通常ミッション報酬]報酬アイテム名 " と表示しているので改行する
            int index = name.IndexOf("]");
            // Only the first "]" is used. For example, "[A]B" gives index 2, and the text becomes
            // "[A]" and "B" on two lines. A name with no bracket is shown unchanged.
            if (index != -1) {
                string leftString = name.Substring(0, index + 1);
                string rightString = name.Substring(index + 1);
                _name.text = leftString + Environment.NewLine + rightString;
            } else {
                _name.text = name;
            }
            // Assigning the asset starts the icon load, and the name text is already set before
            // it.
            _itemIcon.RequestedAsset = imageAsset;
        }

        /// <summary>
        /// 報酬アイテムの区切り線の表示を制御する
        /// </summary>
        /// <param name="isShow">隠す場合は false, 表示する場合は true</param>
        public void SetSeparator(bool isShow)
        {
            // The divider's GameObject is turned on or off directly.
            _separator.SetActive(isShow);
        }
        #endregion
    }
}
