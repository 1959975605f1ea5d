/*
 * Transfers an account either by an entered code and password or through Twitter authorization in
 * an external browser. For Twitter, the current user id is saved when the server reply opens the
 * authorize URL. The next resume from pause then asks the server for a linked screen name and
 * shows a completion dialog. Both paths mark the platform account as unconnected. Closing the
 * success popup or dialog removes this screen's controller and switches to the main controller.
 */
using Lorderix.API.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix.TakeOvers
{
	public class TakeOverView : MonoBehaviour
	{
		#region Serialize Fields

		[SerializeField]
		private TakeOverController _controller;

		/// <summary>
		/// 引き継ぎコード入力フィールド
		/// </summary>
		[SerializeField]
		private InputField _codeInputField;

		/// <summary>
		/// 引き継ぎパスワード入力フィールド
		/// </summary>
		[SerializeField]
		private InputField _passwordInputField;

		/// <summary>
		/// 引き継ぎ成功を通知するポップアップウィンドウ
		/// </summary>
		[SerializeField]
		private GameObject _successPopupWindow;

		#endregion

		#region Private Fields

		/// <summary>
		/// Non-null only between the Twitter authorize step and the next resume; OnApplicationPause
		/// treats it as the sign that a Twitter transfer is pending.
		/// </summary>
		private string _beforeUserId;

		#endregion

		#region Public Methods

		public void Show ()
		{
			gameObject.SetActive(true);
		}

		public void ShowSuccessPopupWindow ()
		{
			_successPopupWindow.SetActive(true);
		}

		/// <summary>
		/// Cancelボタンを押した時に呼ばれます。
		/// </summary>
		public void OnClickedCancelButton ()
		{
			gameObject.SetActive(false);
			AppApplication.RemoveController(_controller);
		}

		/// <summary>
		/// TwitterのアカウントIDを使って引き継ぎボタンを押した時に呼ばれます。
		/// </summary>
		public void OnClickedTwitterTakeOverButton ()
		{
			var request = new API.TakeOvers.TakeOverWithTwitterRequest();
			AppSceneController.CommunicateServer<API.TakeOvers.TakeOverWithTwitterResponse>(request, response =>
			{
				// Captured before the browser opens, so that the resume check has the pre-transfer
				// id.
				_beforeUserId = UserService.SharedInstance.User.Id;
				response.OpenAuthorizeURL();
			});
		}

		/// <summary>
		/// Twitter 連携成功後の処理。
		/// 
		/// Twitter 連携が完了して認証され、ブラウザからゲームアプリに戻ったときに発火します。
		/// このとき Twitter 連携をサーバー保存が完了していない可能性がありますので
		/// サーバーにアクセスして Twitter 連携が成功しているかを確認してください。
		/// </summary>
		/// <param name="pauseStatus"></param>
		private void OnApplicationPause (bool pauseStatus)
		{
			// ポーズから解除された場合
			if (!pauseStatus && _beforeUserId != null)
			{
				// Twitter 連携サーバー保存情報を取得
				var request = new GetTwitterScreenNameRequest();
				AppSceneController.CommunicateServer<GetTwitterScreenNameResponse>(request, response =>
				{
					// An empty or missing screen name means the server has no stored Twitter link.
					var isTwitterConnected = !string.IsNullOrEmpty(response.TwitterScreenName);
					if (isTwitterConnected && _beforeUserId != UserService.SharedInstance.User.Id)
					{
						// Twitter 引き継ぎを行ったユーザーをゲーム内通報で送れるように未ログインにする
						GamePlatform.SetAccountConnected(false);

						// 連携完了ダイアログ
						ModalDialog.ShowOK("完了", "Twitter連携が完了しました", OnClickedSuccessPopupWindowCloseButton, ModalDialog.SizeType.S);
					}
				});

				// Cleared right after the check is sent, so later pause and resume cycles don't
				// repeat it.
				_beforeUserId = null;
			}
		}

		/// <summary>
		/// 引き継ぎコードを使って引き継ぎボタンを押した時に呼ばれます。
		/// </summary>
		public void OnClickedCodeTakeOverButton ()
		{
			// 入力されたテキストから、引き継ぎパスワードを取得。
			var code = _codeInputField.text;
			var password = _passwordInputField.text;

			// 入力フォームの情報を使って、引き継ぎを開始。
			var request = new API.TakeOvers.TakeOverWithCodeRequest(code, password);
			AppSceneController.CommunicateServer<API.TakeOvers.TakeOverWithCodeResponse>(request, response =>
			{
				// 引き継ぎが正常に終了したら、引き継ぎ完了のイベントを送る。
				GamePlatform.SetAccountConnected(false);
				ShowSuccessPopupWindow();
			});
		}
		
		/// <summary>
		/// OKボタンを押して、引き継ぎ成功ポップアップを閉じる時に呼ばれます。
		/// </summary>
		public void OnClickedSuccessPopupWindowCloseButton ()
		{
			// Both the code popup and the Twitter dialog's OK callback end here, so both transfer
			// paths leave through this method.
			AppApplication.RemoveController(_controller);
			AppApplication.SwitchController<MainController>();
		}

		#endregion
	}
}
