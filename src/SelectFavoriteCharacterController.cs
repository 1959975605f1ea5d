/*
 * Shows the character list for picking a favorite. onWillAppear fetches the characters and fills
 * the list view before completing the transition, and it passes completion as the failure path as
 * well. onAppear then plays two chained tutorial messages.
 */
using System;
using System.Text;
using GameKit;
using Lorderix.API.CharacterRoomIndices;
using Lorderix.Tutorials;
using UnityEngine;

namespace Lorderix
{
	//　好きなキャラクターを選択画面
	public class SelectFavoriteCharacterController : AppSceneController
	{
		// キャラクターリストOBJ
		[SerializeField] CharacterListView _characterListView;
		
		// フロントエンドレイヤー
		[SerializeField] CameraCanvasLayer _frontendLayer;
		
		// チュートリアルメッセージ表示
		[SerializeField] TutorialRoot _tutorialRoot;

		// プロフィール画面
		[SerializeField] ProfileView _profileView;
		
		public static string SceneName
		{
			get { return "SelectFavoriteCharacter"; }
		}

		protected override BgmType BGM
		{
			get { return BgmType.MyPage2; }
		}

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			var request = new GetCharactersRequest();

			// 通信実行し、終わったら画面表示
			CommunicateServerOnWillAppear<GetCharactersResponse>(request, response =>
			{
				// The list view receives both the response and the profile view, and the
				// transition completes only after it is filled.
				_characterListView.Show(response, _profileView);
				completion(ControllerTransitionStatus.Completed);
			}, completion);
		}

		// 表示時
		protected override void onAppear()
		{
				// さい後のやつ
				Action onomlasted = () =>
				{
					var createdMurmur = new StringBuilder();
					createdMurmur.Append("だけど<color=#fe4e46>お気に入り生徒</color>は後から変えられるから");
					createdMurmur.AppendLine();
					createdMurmur.Append("気軽な気持ちで選んでみてよ♪");

					_tutorialRoot.DisplayTutorialMessage(_frontendLayer.Canvas.gameObject, createdMurmur.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.DEFAULT, null);
				};

				var murmur = new StringBuilder();
				murmur.Append("じゃ～ん♪");
				murmur.AppendLine();
				murmur.Append("これが君咲学院に通う生徒たちだよ");
				murmur.AppendLine();
				murmur.Append("たくさんいるから迷っちゃうよね");
				
				// Played on every appearance, since this method does not check tutorial state. Its
				// completion shows onomlasted, whose own completion is null, so the chain ends
				// there.
				_tutorialRoot.DisplayTutorialMessage(_frontendLayer.Canvas.gameObject, murmur.ToString(), TutorialMessagePositionType.DOWN, TutorialMessageCharacterExpressionType.VERY_JOY, onomlasted);
		}
		
		public override void OnClickedBackButton()
		{
			// 何も動作しない
		}
	}
}
