/*
 * Holds the inspector-assigned views of one coin row in the purchase list and exposes them through
 * read-only properties. Other code fills in the image, name and price and subscribes to the
 * purchase button; the class has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using GameKit;
using Lorderix.Structures;

namespace Lorderix.Purchases
{
    /// <summary>
    /// 購入画面のリストの個々に該当する
    /// </summary>
    public class CoinListItem : MonoBehaviour
    {

        /// <summary>
        /// コインのビューのTextureAsset
        /// </summary>
        [SerializeField] AsyncTextureLoader _asyncTextureLoader;
        /// <summary>
        /// The getters return the serialized references themselves, so callers change the shown
        /// views directly; an unassigned field returns null.
        /// </summary>
        public AsyncTextureLoader AsyncTextureLoader  {
          get {
            return _asyncTextureLoader;
          }
        }
        /// <summary>
        /// コインの画像ビュー
        /// </summary>
        [SerializeField] RawImage _coinImage;
        public RawImage CoinImage {
          get {
            return _coinImage;
          }
        }
        /// <summary>
        /// 名前のビュー
        /// </summary>
        [SerializeField] Text _name;
        public Text Name {
          get {
            return _name;
          }
        }
        /// <summary>
        /// 値段のビュー
        /// </summary>
        [SerializeField] Text _price;
        public Text Price {
          get {
            return _price;
          }
        }

        /// <summary>
        /// 購入ボタン
        /// </summary>
        [SerializeField] Button _purchaseButton;

        public Button PurchaseButton {
          get {
            return _purchaseButton;
          }
        }
    }
}
