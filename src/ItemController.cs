/*
 * Lists the user's items. Before the scene finishes appearing, it requests the item index from the
 * server and instantiates one list row per entry in the returned map.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameKit;
using Lorderix.API;
using Lorderix.API.Items;

namespace Lorderix
{
    public sealed class ItemController : AppSceneController
    {
        [SerializeField] AsyncTextureLoader _background = null;
        [SerializeField] GameObject _itemListItemPrefab = null;
        [SerializeField] ScrollRect _itemList = null;
        [SerializeField] Text _emptyText = null;

        /// <summary>
        /// Maps each item to the user's holding of it, taken as is from the server response.
        /// </summary>
        Dictionary<Item, UserItem> _itemMap;
        List<Lorderix.Items.ItemListItem> _itemListItems = new List<Lorderix.Items.ItemListItem>();

        public static string SceneName { get { return "Item"; } }
        protected override BgmType BGM { get { return BgmType.MyPage2; } }

        public override void OnClickedBackButton()
        {
            // Back always returns to MypageController behind a full-screen loading view.
            AppApplication.SwitchController<MypageController>(new ControllerParameter(), null, null, Loading.LoadingViewType.FullScreen);
        }

        protected override void onWillAppear(ControllerParameter controllerParameter,
                                             System.Action<IControllerTransitionStatus> completion)
        {
            _background.RequestedAsset = AssetDictionary.GetFunctionBackgroundImage("item_index");

            var request = new IndexRequest();
            // The transition completes only after every row is built. completion is also passed as
            // the second argument of the request.
            CommunicateServerOnWillAppear<IndexResponse>(request, response =>
            {
                _itemMap = response.ItemMap;
                // The empty-state text is shown only when the map has no entries.
                _emptyText.gameObject.SetActive(!_itemMap.Any());

                foreach (var item in _itemMap)
                {
                    var obj = Instantiate(_itemListItemPrefab);
                    var itemSetObject = obj.GetComponent<Lorderix.Items.ItemListItem>();
                    itemSetObject.Set(item.Key, item.Value);
                    // Passing false to SetParent keeps the prefab's local layout values under the
                    // scroll content.
                    itemSetObject.transform.SetParent(_itemList.content, false);
                    _itemListItems.Add(itemSetObject);
                }
                completion(ControllerTransitionStatus.Completed);
            }, completion);
        }
    }
}
