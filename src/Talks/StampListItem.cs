/*
 * Represents one selectable stamp in the stamp list. Show points the required AsyncTextureLoader
 * at the stamp's image, binds the select button so it passes that stamp to the given callback, and
 * activates the item.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Lorderix.Talks
{
    /// <summary>
    /// トーク画面-スタンプリスト項目
    /// </summary>
    [RequireComponent(typeof(AsyncTextureLoader))]
    public class StampListItem : MonoBehaviour
    {
        /// <summary>
        /// 非同期テクスチャローダー
        /// </summary>
        public AsyncTextureLoader AsyncTextureLoader
        {
            // Looked up on first use and then cached; RequireComponent ensures the component is
            // present.
            get { return _asyncTextureLoader ?? (_asyncTextureLoader = GetComponent<AsyncTextureLoader>()); }
        }
        private AsyncTextureLoader _asyncTextureLoader;
        [SerializeField]
        private Button _selectButton;
        public void Show(Stamp stamp
            , System.Action<Stamp> onClickedStampPost)
        {
            AsyncTextureLoader.RequestedAsset = stamp.ImageAsset;
            _selectButton.onClick.RemoveAllListeners();
            _selectButton.onClick.AddListener(() => { onClickedStampPost(stamp); });
            gameObject.SetActive(true);
        }
    }
}
