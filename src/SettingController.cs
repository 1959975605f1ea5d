/*
 * Builds the settings screen from three tabbed views. onWillAppear requests the current settings,
 * registers each view with its toggle, fills each view from the response, selects the application
 * tab, and only then completes the transition. Back returns to the my-page controller.
 */
using System;
using GameKit;
using Lorderix.API.Settings;
using Lorderix.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix
{
	// 設定画面
	public class SettingController : AppSceneController
	{
		// アプリケーション設定View
		[SerializeField] ApplicationSettingView _applicationSettingView;

		// ユーザー設定View
		[SerializeField] UserSettingView _userSettingWindow;

		// SNS連携設定View
		[SerializeField] LinkSettingView _linkSettingWindow;

		// アプリケーションタブ
		[SerializeField] Toggle _applicationSettingTab;

		// ユーザータブ
		[SerializeField] Toggle _userSettingTab;

		// 連携タブ
		[SerializeField] Toggle _linkSettingTab;
		
		// トグルタブ
		[SerializeField] ToggleTab _toggleTab;
		
		public static string SceneName
		{
			get
			{
				return "Setting";
			}
		}

		protected override BgmType BGM
		{
			get
			{
				return BgmType.MyPage2;
			}
		}
		
		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			var request = new IndexRequest();

			// 通信実行し、終わったら画面表示
			CommunicateServerOnWillAppear<IndexResponse>(request, response =>
			{
				// ToggleTabに登録＆トグルに連動してContent切替
				_toggleTab.AddTab(_applicationSettingView.gameObject, _applicationSettingTab);
				_toggleTab.AddTab(_userSettingWindow.gameObject, _userSettingTab);
				_toggleTab.AddTab(_linkSettingWindow.gameObject, _linkSettingTab);
				
				// リストに設定
				_applicationSettingView.Show(response.EnableTalkNotification, response.EnableLargeMissionHelpNotification, response.EnableEmergencyMissionHelpNotification);
				// The user view takes the whole response, while the other two views take only the
				// fields they display.
				_userSettingWindow.Show(response);
				_linkSettingWindow.Show(response.SocialTakeOverSettingExists);
				// Set after all the tabs are registered and filled, so the application tab starts
				// selected.
				_applicationSettingTab.isOn = true;
				
				completion(ControllerTransitionStatus.Completed);
			}, completion);
		}

		public override void OnClickedBackButton()
		{
			// マイルームに戻る
			AppApplication.SwitchController<MypageController>(new ControllerParameter());
		}	
	}
}
