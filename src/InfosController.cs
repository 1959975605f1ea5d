/*
 * Loads the server's list of notices, fills the timeline window with them and with the ids the
 * user has already read, and opens a notice's URL in an embedded web view. onWillAppear stores the
 * map from notice to URL, and ShowWebView looks URLs up in it, so ShowWebView needs that fetch to
 * have finished. The window switches to the web view only after the page load completes. The
 * Android back key and OnCanceledWebView return to the timeline, and OnCanceledInfoController
 * closes the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API;
using Lorderix.API.Infos;
using Lorderix.Infos;

namespace Lorderix {
	/// <summary>
	/// お知らせタイムラインの表示を行うコントローラです.
	/// </summary>
	public class InfosController : AppSceneSubController {
		/// <summary>
		/// Native Android key code for the back key, compared in the web view's key handler.
		/// </summary>
		const int AndroidNativeKeyCodeBack = 4;

		/// <summary>
		/// AppSceneのSceneNameです.
		/// </summary>
		public static string SceneName { get { return "InfosScene"; } }

		/// <summary>
		/// お知らせタイムラインウィンドウです.
		/// </summary>
		[SerializeField]
		TimelinesWindow _timelinesWindow = null;

		/// <summary>
		/// ブラウザです.
		/// </summary>
		[SerializeField]
		UniWebView _webView = null;

		/// <summary>
		/// お知らせごとのURL対応表です.
		/// </summary>
		Dictionary<Info, string> _infoUrlMap;

		/// <summary>
		/// AppSceneが表示される時に呼び出されます.
		/// 子クラスではControllerの遷移が開始された時の処理を定義できます.
		/// </summary>
		/// <param name="controllerParameter">パラメータ.</param>
		/// <param name="completion">完了処理.</param>
		protected override void onWillAppear(GameKit.ControllerParameter controllerParameter, Action<GameKit.IControllerTransitionStatus> completion) {
			// The web view's own back handling is turned off, so the back key goes only through
			// the key-code handler below.
			this._webView.backButtonEnable = false;
			this._webView.OnReceivedKeyCode += (wv, nativeKeyCode) => {
				if (AndroidNativeKeyCodeBack == nativeKeyCode) {
					this.OnCanceledWebView();
				}
			};
			this.CommunicateServerOnWillAppear<API.Infos.IndexResponse>(new API.Infos.IndexRequest(), (response) => {
				// Kept for ShowWebView; the timeline receives the same keys, so its notices can be
				// looked up here.
				this._infoUrlMap = response.InfoUrlMap;
				this._timelinesWindow.Add(response.InfoUrlMap.Keys, response.UserReadIds);
				completion(GameKit.ControllerTransitionStatus.Completed);
			}, completion);
		}

		/// <summary>
		/// Webviewを表示します.
		/// </summary>
		/// <param name="info">お知らせ.</param>
		public void ShowWebView(Info info) {
			// 通信が行われてから、Webviewを表示する
			UniWebView.LoadCompleteDelegate onWebViewLoadComplete = null;
			// The handler unsubscribes itself before switching the window, so each ShowWebView
			// call switches it once, whether or not the load succeeded.
			onWebViewLoadComplete = (wv, success, errorMessage) =>{
				this._webView.OnLoadComplete -= onWebViewLoadComplete;
				this._timelinesWindow.ShowWebview();
			};
			this._webView.OnLoadComplete	+= onWebViewLoadComplete;
			this._webView.CleanCache();
			// The indexer throws if info is not a key of the map filled in onWillAppear.
			this._webView.Load(this._infoUrlMap[info]);
		}
		
		/// <summary>
		/// 終了ボタン押下時処理.
		/// </summary>
		public void OnCanceledInfoController() {
			this._webView.Hide(false);
			GameObject.Destroy(this._webView);
			AppApplication.RemoveController(this);
		}
		
		/// <summary>
		/// キャンセルWebView押下時処理.
		/// </summary>
		public void OnCanceledWebView() {
			this._timelinesWindow.ShowTimeLine();
			this._webView.Hide(false);
		}
	}
}
