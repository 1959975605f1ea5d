/*
 * Shows a list of items and credit options for AP or BP recovery, a card limit break or a mission
 * retry, and carries out the player's choice. Callers build a ControllerParameter with
 * GenerateParameter. onWillAppear reads the type and optional callbacks from it, requests the
 * matching item list from the server and passes the list to the view with selection handlers. When
 * a caller supplies callbacks, selections go to them with this controller as first argument.
 * Otherwise UseItem and UseCredit send the recovery request themselves and close the controller
 * once the player confirms the result dialog.
 */
using GameKit;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API;
using Lorderix.API.Items;
using Lorderix.ItemUses;
using Lorderix.API.Users;

namespace Lorderix {
	/// <summary>
	/// アイテム使用画面のコントローラです.
	/// </summary>
	public class ItemUseController : AppSceneSubController {

		/// <summary>
		/// セレクトアイテムデリゲートです.
		/// </summary>
		public delegate void OnSelectItemDelegate(ItemUseController controller, Item item, int amount);

		/// <summary>
		/// セレクトクレジットデリゲートです.
		/// </summary>
		public delegate void OnSelectCreditDelegate(ItemUseController controller, int amount);

		/// <summary>
		/// AppSceneのSceneNameです.
		/// </summary>
		public static string SceneName { get { return "ItemUse"; } }

		/// <summary>
		/// アイテム使用ビューです.
		/// </summary>
		[SerializeField]
		ItemUseListView _itemUseListView = null;

		/// <summary>
		/// アイテム使用種別です.
		/// </summary>
		ItemUseType _itemUseType;

		/// <summary>
		/// 使用対象のカードのIDです.
		/// </summary>
		int? _targetCardId;

		/// <summary>
		/// AppSceneのパラメータを生成します.
		/// </summary>
		/// <returns>AppSceneのパラメータ.</returns>
		/// <param name="itemUseType">アイテム使用回復種類.</param>
		/// <param name="selectItemCallback">アイテム選択時処理.</param>
		/// <param name="selectCreditCallback">クレジット選択時処理.</param>
		public static ControllerParameter GenerateParameter(ItemUseType itemUseType, OnSelectItemDelegate selectItemCallback = null, OnSelectCreditDelegate selectCreditCallback = null) {
			// Null callbacks are stored as null entries, and onWillAppear then falls back to
			// UseItem and UseCredit.
			return new ControllerParameter() {
				{ "item_use_type_id", (int)itemUseType },
				{ "select_item_callback", selectItemCallback },
				{ "select_credit_callback", selectCreditCallback },
			};
		}

		/// <summary>
		/// カード限界突破のためのパラメータを生成します.
		/// </summary>
		/// <returns>AppSceneのパラメータ.</returns>
		/// <param name="targetCardId">使用対象のカードのID.</param>
		/// <param name="selectItemCallback">アイテム選択時処理.</param>
		/// <param name="selectCreditCallback">クレジット選択時処理.</param>
		public static ControllerParameter GenerateParameter(int targetCardId, OnSelectItemDelegate selectItemCallback = null, OnSelectCreditDelegate selectCreditCallback = null) {
			// Always uses CardLimitBreak, the only type for which onWillAppear reads
			// target_card_id.
			return new ControllerParameter() {
				{ "item_use_type_id", (int)Lorderix.ItemUseType.CardLimitBreak },
				{ "select_item_callback", selectItemCallback },
				{ "select_credit_callback", selectCreditCallback },
				{ "target_card_id", targetCardId },
			};
		}

		/// <summary>
		/// AppSceneが表示される時に呼び出されます.
		/// 子クラスではControllerの遷移が開始された時の処理を定義できます.
		/// </summary>
		/// <param name="controllerParameter">パラメータ.</param>
		/// <param name="completion">完了処理.</param>
		protected override void onWillAppear(ControllerParameter controllerParameter, System.Action<IControllerTransitionStatus> completion) {
			// With no parameter the scene acts like GenerateParameter(ItemUseType.HealBp): the BP
			// list with the built-in handlers.
			if (controllerParameter == null) {
				controllerParameter = ItemUseController.GenerateParameter(ItemUseType.HealBp);
			}
			this._itemUseType = (ItemUseType)controllerParameter.GetValue<int>("item_use_type_id");
			// A caller callback is wrapped to add this controller as first argument, so the view
			// always gets a plain (item, amount) action.
			var selectItemCallback = controllerParameter.GetValue<OnSelectItemDelegate>("select_item_callback", null);
			System.Action<Item, int> selectItem;
			if (selectItemCallback != null) {
				selectItem = (item, amount) => selectItemCallback(this, item, amount);
			} else {
				// UseItem branches on _itemUseType, which is set above before the view can report
				// any selection.
				selectItem = this.UseItem;
			}
			var selectCreditCallback = controllerParameter.GetValue<OnSelectCreditDelegate>("select_credit_callback", null);
			System.Action<int> selectCredit;
			if (selectCreditCallback != null) {
				selectCredit = (amount) => selectCreditCallback(this, amount);
			} else {
				selectCredit = this.UseCredit;
			}
			// Each supported type sends its own list request and passes the response's item map
			// and maximum usable amount per item to the view. completion is called only from the
			// response callback, so the transition waits for the server.
			switch (this._itemUseType) {
				// AP回復
				case Lorderix.ItemUseType.HealSt:
					var getStHealItemsRequest = new GetStHealItemsRequest();
					this.CommunicateServerOnWillAppear<API.Items.GetStHealItemsResponse>(getStHealItemsRequest, (response) => {
						this._itemUseListView.Show("AP回復", response.ItemMap, response.ItemMaxUsableAmountMap, response.UsableCreditAmounts, response.CreditDescription, selectItem, selectCredit);
						completion(ControllerTransitionStatus.Completed);
					}, completion);
					break;
				// BP回復
				case Lorderix.ItemUseType.HealBp:
					var getBpHealItemsRequest = new GetBpHealItemsRequest();
					this.CommunicateServerOnWillAppear<API.Items.GetBpHealItemsResponse>(getBpHealItemsRequest, (response) => {
						this._itemUseListView.Show("BP回復", response.ItemMap, response.ItemMaxUsableAmountMap, response.UsableCreditAmounts, response.CreditDescription, selectItem, selectCredit);
						completion(ControllerTransitionStatus.Completed);
					}, completion);
					break;
				// カード限界突破
				case Lorderix.ItemUseType.CardLimitBreak:
					// The card id is read only for this type; the other branches leave
					// _targetCardId null.
					this._targetCardId = controllerParameter.GetValue<int>("target_card_id");
					var getCardLimitBreakItemsRequest = new GetCardLimitBreakItemsRequest((int)this._targetCardId);
					this.CommunicateServerOnWillAppear<API.Items.GetCardLimitBreakItemsResponse>(getCardLimitBreakItemsRequest, (response) => {
						// Unlike the other branches, this one passes null for the credit amounts
						// and the credit description.
						this._itemUseListView.Show("アイテム使用", response.ItemMap, response.ItemMaxUsableAmountMap, null, null, selectItem, selectCredit);
						completion(ControllerTransitionStatus.Completed);
					}, completion);
					break;
				// エリア攻略リトライアイテム
				case Lorderix.ItemUseType.RetryMission:
					var getRetryMissionItemsRequest = new GetRetryMissionItemsRequest();
					this.CommunicateServerOnWillAppear<GetRetryMissionItemsResponse>(getRetryMissionItemsRequest, (response) => {
						this._itemUseListView.Show("アイテム使用", response.ItemMap, response.ItemMaxUsableAmountMap, response.UsableCreditAmounts, response.CreditDescription, selectItem, selectCredit);
						completion(ControllerTransitionStatus.Completed);
					}, completion);
					break;

				// Any other type cancels the transition at once, without a server request.
				default:
					completion(ControllerTransitionStatus.Canceled);
					return;
			}
		}

		/// <summary>
		/// アイテムを使用する
		/// </summary>
		/// <param name="item">アイテムインスタンス.</param>
		/// <param name="amount">使用個数.</param>
		void UseItem(Item item, int amount) {
			// Only AP and BP recovery send a request here; for other types, a selection without a
			// caller callback does nothing.
			if (this._itemUseType == Lorderix.ItemUseType.HealSt || this._itemUseType == Lorderix.ItemUseType.HealBp) {
				HealByItemRequest healByItemRequest = new HealByItemRequest(item.Id, amount);
				// After the server replies, an OK dialog is shown, and the controller removes
				// itself only when that dialog is closed.
				AppSceneController.CommunicateServer<API.Users.HealByItemResponse>(healByItemRequest, (response) => {
					ModalDialog.ShowOK("完了", "アイテムを使用しました", () => AppApplication.RemoveController(this), ModalDialog.SizeType.S);
				});
			}
		}

		/// <summary>
		/// クレジットを使用する
		/// </summary>
		/// <param name="amount">ご利用分数.</param>
		void UseCredit(int amount) {
			// AP回復
			if (this._itemUseType == Lorderix.ItemUseType.HealSt) {
				// amount is the credit quantity the player picked from the view's usable amounts,
				// and it is sent unchanged.
				HealStByCreditRequest healStByCreditRequest = new HealStByCreditRequest(amount);
				AppSceneController.CommunicateServer<API.Users.HealStByCreditResponse>(healStByCreditRequest, (response) => {
					ModalDialog.ShowOK("完了", "キミサキダイヤを使用してAPを回復しました", () => AppApplication.RemoveController(this), ModalDialog.SizeType.S);
				});
			// BP回復
			} else if (this._itemUseType == Lorderix.ItemUseType.HealBp) {
				// Same flow as the AP branch with the BP request; for any other type no request is
				// sent.
				HealBpByCreditRequest healBpByCreditRequest = new HealBpByCreditRequest(amount);
				AppSceneController.CommunicateServer<API.Users.HealBpByCreditResponse>(healBpByCreditRequest, (response) => {
					ModalDialog.ShowOK("完了", "キミサキダイヤを使用してBPを回復しました", () => AppApplication.RemoveController(this), ModalDialog.SizeType.S);
				});
			}
		}
	}
}
