/*
 * Builds a browser for background images: on appearance it collects every asset bundle whose name
 * starts with the story background prefix, shows the first one, and fills a scroll view with one
 * button per asset. The left, right and scroll view buttons only change _index and then call
 * Refresh, which wraps the index into range, loads the chosen texture into the raw image and shows
 * its asset code. _assets is built in onWillAppear, so Refresh and every button rely on that
 * having run first.
 */
using GameKit;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace Lorderix
{
	public class BackgroundImageSampleController : AppSceneController
	{
		//=====================================================
		// Static.
		//=====================================================
		public static string SceneName { get { return "BackgroundImageSample"; } }
		protected override BgmType BGM { get { return BgmType.None; } }

		//=====================================================
		// Value.
		//=====================================================
		private List<Asset> _assets;

		[SerializeField]
		RawImage _image;
		[SerializeField]
		Text _assetName;
		[SerializeField]
		GameObject _scrollViewButtonPrefab;
		[SerializeField]
		ScrollRect _scrollViewScrollRect;

		/// <summary>
		/// Position in _assets currently shown; the buttons can push it out of range until Refresh
		/// wraps it back.
		/// </summary>
		int _index = 0;

		//=====================================================
		// Implement AppSceneController.
		//=====================================================
		public override void OnClickedBackButton()
		{
			
		}

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			//	インスタンス作って、背景画像のアセット構築
			_assets =
				GameKit.SingletonInstance< AssetManager > .SharedInstance.AssetBundleNames
				.Where(a => a.StartsWith("image/story/background/"))
				.Select(a => GameKit.SingletonInstance< AssetManager > .SharedInstance.GetAsset(a))
				.ToList();
			
			//	各アセットの初回表示
			Refresh();

			// The transition is reported complete before the scroll view buttons are created, so
			// they are added after completion has been called.
			completion(ControllerTransitionStatus.Completed);

			for (int i = 0; i < _assets.Count; i++) {
				GameObject go = GameObject.Instantiate (_scrollViewButtonPrefab);
				// GetComponentInParent checks the object itself first, so this finds the new
				// instance's own RectTransform when it has one.
				RectTransform rect = go.GetComponentInParent<RectTransform> ();
				// Passing false keeps the prefab's local layout values instead of preserving its
				// world position under the new parent.
				rect.SetParent (_scrollViewScrollRect.content.transform, false);
				// Without a current variant asset the button keeps the label text from the prefab.
				if (_assets [i].CurrentVariantAsset != null) {
					rect.GetComponentInChildren<Text> ().text = GetBackgroundName(_assets [i].AssetCode);
				}
				Button button = rect.GetComponent<Button> ();
				// A for loop shares one i across iterations, so this copy gives each listener its
				// own index; capturing i directly would make every button pass _assets.Count.
				int _buttoIndex = i;
				button.onClick.AddListener (() => OnClickedScrollViewButton(_buttoIndex));
			}
		}

		//=====================================================
		// Public
		//=====================================================
		public void OnClickedRightButton()
		{
			_index++;

			//	描画
			Refresh();
		}
		public void OnClickedLeftButton()
		{
			_index--;

			//	描画
			Refresh();
		}

		void OnClickedScrollViewButton(int scrollViewIndex){
			_index = scrollViewIndex;

			//	表示
			Refresh();
		}

		//=====================================================
		// Private
		//=====================================================

		//	表示
		private void Refresh()
		{
			//	境界判定
			_index = _index % _assets.Count;
			// Refresh needs at least one asset, because a modulo by zero throws. C# remainders
			// keep the sign, so with 5 assets an index of -1 becomes -1, then 4, then 4, and an
			// index of 5 becomes 0, then 5, then 0.
			_index = _index + _assets.Count;
			_index = _index % _assets.Count;

			//	アセットに対応した表示
			_assets [_index].GetMainAssetAsync<Texture2D> (texture => _image.texture = texture);

			// The label shows the full asset code, not the shortened name used on the buttons.
			_assetName.text = _assets [_index].AssetCode;
		}

		//	装飾された背景画像のファイル名から装飾部分を除いたものを取得
		private string GetBackgroundName(string assetCode)
		{
			// Strips the prefix and the bundle extension, so "image/story/background/bg01.unity3d"
			// becomes "bg01"; a code without them comes back unchanged.
			string assetName = assetCode;
			assetName = assetName.Replace ("image/story/background/",string.Empty);
			assetName = assetName.Replace (".unity3d",string.Empty);
			return assetName;
		}
	}
}
