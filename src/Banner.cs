/*
 * Banner entity that resolves its image asset, treats an unset end time as never ending, and, on a
 * click, opens the controller named in the record. Depending on the controller's base type, that
 * is either a sub-controller or a full-screen controller switch.
 */
using GameKit;

namespace Lorderix
{
	using System;

	public class Banner : BannerBase, ICachableEntity
	{
		/// <summary>
		/// バナー画像のアセットを取得する
		/// </summary>
		/// <value>The asset.</value>
		public Asset Asset{
			get {				
				// An asset-bundle code is loaded directly; any other code is treated as a path and
				// joined to the web resource base URL.
				if(AssetManager.IsAssetBundle(this.ImageAssetCode))
				{
					return AssetManager.SharedInstance.GetAsset(this.ImageAssetCode);
				}

				return AssetManager.SharedInstance.GetAsset(UrlUtil.Combine(ServerConsts.WebResourceBaseURL, this.ImageAssetCode));
			}
		}

		public new DateTime EndedAt{
			get{
				var dt = base.EndedAt;
				// An unset end date (default(DateTime)) becomes DateTime.MaxValue, so DateTime.Now
				// >= EndedAt in OnClicked is never true for it.
				return dt.CompareTo(default(DateTime)) == 0 ? DateTime.MaxValue : base.EndedAt;
			}
		}

		public void OnClicked(bool eventJoinable)
		{
			// Clicks on an expired banner do nothing.
			if (DateTime.Now >= this.EndedAt) return;

			// The event top screen is refused with a dialog when the caller reports the player
			// cannot join events yet.
			if(ControllerType == "Lorderix.EventTopController" && eventJoinable == false){
				ModalDialog.ShowOK("確認","イベント参加にはチュートリアルと"+Environment.NewLine+"クエスト「生徒会長再任選挙①発端」の"+Environment.NewLine+"クリアが必要です", null, ModalDialog.SizeType.S);
				return;
			}

			Type type = RefrectionUtil.GetType(this.ControllerType);
			var param = new ControllerParameter(ParameterMapBase);
			// Sub-controller types are added over the current scene with the default loading view;
			// every other type replaces the scene behind a full-screen loading view.
			if (type.IsSubclassOf(typeof(AppSceneSubController))) {
				AppApplication.AddSubController(type, param, null, Loading.LoadingViewType.Default);
			}
			else {
				AppApplication.SwitchController(type, param, null, null, Loading.LoadingViewType.FullScreen);
			}
		}	

		int ICachableEntity.Id {
			get { return this.Id; }
		}
		DateTime ICachableEntity.UpdatedAt {
			get { return this.UpdatedAt; }
		}
	}
}
