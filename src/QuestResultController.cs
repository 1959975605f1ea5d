/*
 * Runs the screen shown after a quest's last mission and branches on whether it succeeded.
 * onWillAppear reads the result structure and retry callback that GenerateParameter packed,
 * creates the Live2D model, and loads the clear or fail animation prefab while the matching views
 * initialize; a MultiProcessObserver holds the transition open until every counted job has
 * finished. onAppear then plays the animation and chains the views through callbacks. On success
 * the order is the result pages, any newly cleared tasks, the reward items, the notification
 * popups, and then the tutorial or the quest index. On failure the user retries with an item or
 * credits, which hands the server response back to the caller, or gives up, which shows the final
 * failure page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GameKit;
using Lorderix.Animation;
using Lorderix.API.Quests;
using Lorderix.Live2d;
using Lorderix.QuestResults;
using Lorderix.Structures;
using Lorderix.Structures.Quests;
using Lorderix.Tutorials;
using Lorderix.UserModifications;
using UnityEngine;

namespace Lorderix
{

	// ミッション終了Controller
	public class QuestResultController : AppSceneSubController
	{
		// --------------------------------------------------------------
		//
		// 表示部分
		//
		// --------------------------------------------------------------
		
		[SerializeField] TutorialRoot _tutorialRoot; // チュートリアル管理オブジェクト
		
		// ミッションクリア1
		[SerializeField] QuestClearResult1View _questClearResult1View; 
		
		// ミッションクリア2
		[SerializeField] QuestClearResult2View _questClearResult2View;

		// ミッションクリアタスク
		[SerializeField] QuestTaskView _questTaskView;

		// 報酬アイテム
		[SerializeField] QuestResultItemView _questResultItemView;
		
		// ミッション失敗1
		[SerializeField] QuestFailedResult1View _questFailedResult1View;

		// ミッション失敗2
		[SerializeField] QuestFailedResult2View _questFailedResult2View;

		
		// Live2D再生レイヤー
		[SerializeField] Live2dLayer _live2dLayer;

		// アニメーションのアタッチ先
		[SerializeField] Transform _animationRoot;

		// Live2DもCanvasも同じように配置したいので、座標取ってくる
		[SerializeField] CameraCanvasLayer _frontendLayer;

		// コントローラ
		Live2dController _live2dController;

		// ミッション失敗後のリトライ時のコールバック
		Action<UpdateSessionResponse> _retryCallback;

		// ミッション構造体
		AfterLastMission _structure;
		
		// クエストのアニメーション
		GameObject _questResultAnimation;
		
		// live2Dアンカー
		Transform _live2dAnchor;
		
		// スライドさせるアニメーター
		Animator _slideAnimator;
			
		public static string SceneName
		{
			get { return "QuestResult"; }
		}

		protected override BgmType BGM
		{
			get { return BgmType.None; }
		}

		/// <summary>
		/// Packs the result and the retry callback under the two keys that onWillAppear reads back,
		/// so the key strings here and there must match.
		/// </summary>
		public static ControllerParameter GenerateParameter(AfterLastMission structure, Action<UpdateSessionResponse> retryCallback)
		{
			return new ControllerParameter
			{
				{ "retry_callback", retryCallback },
				{ "structure", structure },
			};
		}

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			// Kept for RetryRequest, which calls it with the server response once a retry request
			// succeeds.
			_retryCallback = controllerParameter.GetValue<Action<UpdateSessionResponse>>("retry_callback");
			_structure = controllerParameter.GetValue<AfterLastMission>("structure");

			var live2dAsset = _structure.Live2dAsset;
			
			// レイヤーのコントローラをロード
			_live2dController = _live2dLayer.CreateAsync(live2dAsset, null);

			// live2dだけ表示サイズがちょっと大きいので少し小さくしておく
			_live2dController.transform.position = _live2dLayer.GetPosition(0, 0);
			_live2dController.transform.localScale = Vector3.one * 0.6f;
			
			// 非同期処理管理
			var observer = new MultiProcessObserver();
			
			// 成功した場合
			if (_structure.Succeeded)
			{
				// Each branch registers its pending work on the observer before the completion
				// listener below is attached.
				onWillAppearSucceeded(observer);
			}
			else
			{
				onWillAppearFailed(observer);
			}

			// 実行する
			observer.AddListener(() => {
				// 表示しよっか
				completion(ControllerTransitionStatus.Completed);
			});
		}

		private void onWillAppearSucceeded(MultiProcessObserver observer)
		{
			// クエスト初回クリアなら、計測用のイベントを送信しておく
			if (_structure.QuestResult.FirstClear)
			{
				// クエスト初クリア
				SingletonGameObject<AppFoxPlugin>.SharedInstance.SendStageFirstClear(_structure.QuestResult.UserClearedQuestStage.QuestStageId);
			}

			// Counted before the async load starts, so the observer cannot report completion while
			// the prefab is still loading; the matching decrement runs in the callback whether or
			// not a prefab arrived.
			observer.IncreaseProcessCount();
			LorderixAnimationUtil.LoadAsync("questclear", (prefab) =>
			{
				// With no prefab nothing is instantiated, and _questResultAnimation, _live2dAnchor
				// and _slideAnimator stay unset, but the count is still released so the transition
				// goes ahead.
				if (prefab)
				{
					_questResultAnimation = Instantiate(prefab);
					// Update follows this anchor every frame to place the Live2D model.
					_live2dAnchor = _questResultAnimation.transform.Find("live2d-sample");
					_slideAnimator = _questResultAnimation.transform.Find("window-sample1").GetComponent<Animator>();

					// Both result pages are reparented under the sliding window so that its
					// Animator moves them; false keeps their local transform values, and each is
					// then offset 20 units on x.
					_questClearResult1View.transform.SetParent(_slideAnimator.transform, false);
					_questClearResult1View.transform.localPosition = new Vector3(20, 0, 0);
		
					_questClearResult2View.transform.SetParent(_slideAnimator.transform, false);
					_questClearResult2View.transform.localPosition = new Vector3(20, 0, 0);

					// The instance is attached under _animationRoot only after the pages have been
					// moved into it, again keeping local transform values.
					_questResultAnimation.transform.SetParent(_animationRoot, false);
				}
				
				observer.DecreaseProcessCount();
			});
			
			// ミッションクリア1初期化
			_questClearResult1View.Initialize(observer);
			
			// ミッションクリア2初期化
			_questClearResult2View.Initialize(observer);

			// _questTaskView takes a callback instead of the observer, so its pending work is
			// counted here and released when that callback fires.
			observer.IncreaseProcessCount();
			_questTaskView.Initialize(() => {
					observer.DecreaseProcessCount();
			});
		}

		private void onWillAppearFailed(MultiProcessObserver observer)
		{
			observer.IncreaseProcessCount();
			// Uses the same load, reparent and count sequence as the success path, but with the
			// fail prefab and the two failure pages.
			LorderixAnimationUtil.LoadAsync("questfail", (prefab) =>
			{
				if (prefab)
				{
					_questResultAnimation = Instantiate(prefab);
					_live2dAnchor = _questResultAnimation.transform.Find("live2d-sample");
					_slideAnimator = _questResultAnimation.transform.Find("window-sample1").GetComponent<Animator>();

					_questFailedResult1View.transform.SetParent(_slideAnimator.transform, false);
					_questFailedResult1View.transform.localPosition = new Vector3(20, 0, 0);
		
					_questFailedResult2View.transform.SetParent(_slideAnimator.transform, false);
					_questFailedResult2View.transform.localPosition = new Vector3(20, 0, 0);

					_questResultAnimation.transform.SetParent(_animationRoot, false);
				}
				
				observer.DecreaseProcessCount();
			});			
			// リトライボタンのみ初期化
			_questFailedResult2View.Initialize(observer);
		}

		// 表示時
		protected override void onAppear()
		{
			// 成功した場合
			if (_structure.Succeeded)
			{
				onAppearSucceeded();
			}
			else
			{
				onAppearFailed();
			}

		}
		
		// 表示時(成功)
		private void onAppearSucceeded()
		{
			// BGM再生
			CommonAudioPlayer.PlayBGMAsync(BgmType.MissionAfterWin);
			
			// アニメーション実行
			_questResultAnimation.GetComponent<AnimationStarter>().Play();

			// live2d実行
			ShowLive2d();

			// First success page: it gets the user's modifications, session status, cards, card
			// diffs, level-exp map and the slide animator, and its callback OnClickedResult1View
			// starts the chain of pages.
			_questClearResult1View.Show(_structure.QuestResult.UserModification, _structure.ViewSessionStatus, _structure.ViewCards, _structure.QuestResult.UserModification.CardDiffs, _structure.CardLevelExpMap, _slideAnimator, OnClickedResult1View);
		}

		private void OnClickedResult1View()
		{
			// リザルト１を非表示にして、次を表示する
			_questClearResult1View.gameObject.SetActive(false);
			
			// Second page, showing character diffs and the tension bonus; its callback moves on to
			// tasks or rewards.
			_questClearResult2View.Show(_structure.QuestResult.UserModification.CharacterDiffs, _structure.TensionBonus, OnClickedResult2View);
		}

		private void OnClickedResult2View()
		{
			// クリアしたばかりのタスクが存在するならタスクを表示する
			if (_structure.QuestResult.ClearedNowTaskIds != null && _structure.QuestResult.ClearedNowTaskIds.Count > 0)
			{
				// The task view gets all tasks, the stage's completed ids and the ids just
				// cleared, so it can tell new completions apart. A null or empty ClearedNowTaskIds
				// skips straight to the rewards.
				_questTaskView.Show(
					_structure.QuestResult.Tasks,
					_structure.QuestResult.UserClearedQuestStage.CompletedTaskIds,
					_structure.QuestResult.ClearedNowTaskIds,
					ShowResultItemView
					);
			}
			else
			{
				// 次の表示へ
				ShowResultItemView();
			}
		}
		
		private void ShowResultItemView()
		{
			var questResult = _structure.QuestResult;
			
			// The first-clear reward is wrapped in a list only when FirstClear is set, so this
			// list's count is 0 or 1 in the check below.
			var firstClearContents = new List<ViewContent>();
			if (questResult.FirstClear)
			{
				firstClearContents.Add(questResult.FirstClearContent);
			}
			
			// Item counts and impression points are added into one threshold. For example, no
			// first clear, 0 tension rewards, 0 drops and ImpressionPt 3 give a sum of 3, so the
			// item view still opens. When the sum is not positive, the view is skipped and the
			// close handler runs directly.
			if (firstClearContents.Count + questResult.TensionRewardContents.Count + questResult.DropItemContents.Count + questResult.ImpressionPt > 0)
			{
				// インプレッションも表示する
				_questResultItemView.Show(firstClearContents, questResult.TensionRewardContents,
			                          questResult.DropItemContents, _structure.LastTensionMessage, questResult.ImpressionPt,
			                          OnClickedCloseResultItemButton);
			}
			else
			{
				OnClickedCloseResultItemButton();
			}
		}

		private void OnClickedCloseResultItemButton()
		{
			// The popups for diffs and unlocked stories run first, and only their completion
			// chooses between the tutorial and the quest index.
			CheckNotificationPopup(_structure.QuestResult.UserModification, () =>
			{
				// チュートリアルならチュートリアルに切り替える
				var userGameStatus = UserService.SharedInstance.User.GameStatus;
				// The tutorial check reads the user's current game status at this point, after the
				// popups, and not the quest result.
				if (userGameStatus.IsTutorial())
				{
					ShowTutorial();
				}
				else
				{
					// ミッションindexに戻る
					AppApplication.SwitchController<QuestIndexController>();
				}
			});
		}

		private void onAppearFailed()
		{
			// BGM再生
			CommonAudioPlayer.PlayBGMAsync(BgmType.MissionAfterLose);

			// クエストクリア失敗エフェクト再生
			_questResultAnimation.GetComponent<AnimationStarter>().Play();

			// live2d実行
			ShowLive2d();

			// First failure page: it shows the retry confirmation text, the mission and the
			// current HP, and wires the retry and give-up buttons.
			_questFailedResult1View.Show(_structure.ViewSessionStatus, _structure.RetryConfirmMessage, _structure.Mission, _structure.CurrentHp, _slideAnimator, OnClickedRetryButton, OnClickedGiveUpButton);
		}
		
		// リトライボタンクリック
		private void OnClickedRetryButton()
		{
			// アイテム使用画面を開く
			var controllerParameter =
				ItemUseController.GenerateParameter(ItemUseType.RetryMission,
				                                     OnSelectRetryItem, OnSelectRetryCredit);

			// 子画面を追加
			AppApplication.AddSubController<ItemUseController>(controllerParameter);
		}

		// アイテム選択時
		private void OnSelectRetryItem(ItemUseController controller, Item item, int amount)
		{
			// The item path fills the second and third arguments with the item's id and amount and
			// passes 0 as the fourth, while the credit path below passes 0, 0 and the credit
			// amount.
			var request = UpdateSessionRequest.CreateForLastMissionLost(
				true,
				item.Id, amount, 0
				);
			RetryRequest(controller, request);
		}

		// クレジット選択時
		private void OnSelectRetryCredit(ItemUseController controller, int amount)
		{
			var request = UpdateSessionRequest.CreateForLastMissionLost(
				true,
				0, 0, amount);
			RetryRequest(controller, request);
		}

		// リトライリクエスト
		private void RetryRequest(ItemUseController controller, UpdateSessionRequest request)
		{
			// 通信実行
			CommunicateServer<UpdateSessionResponse>(request, response =>
			{
				// ミッション終了画面を破棄
				AppApplication.RemoveController(this);

				// アイテム使用画面を破棄
				AppApplication.RemoveController(controller);
			
				// ミッション終了画面の呼び出し元に戻す
				_retryCallback(response);					
			});
			
		}

		// あきらめるボタンをクリック
		private void OnClickedGiveUpButton()
		{
			// false with all-zero amounts is the give-up form of the same request that both retry
			// paths build with true.
			var request = UpdateSessionRequest.CreateForLastMissionLost(
				false, 0, 0, 0);

			// 通信実行
			CommunicateServer<UpdateSessionResponse>(request, response =>
			{
				// The first failure page is hidden only after the server responds.
				_questFailedResult1View.gameObject.SetActive(false);
				
				// 次のコンテンツへ
				var queststructure = response.Structures.OfType<AfterLastMission>().First();
				var result = queststructure.QuestResult;
				
				_questFailedResult2View.Show(result.UserModification, _structure.ViewSessionStatus, _structure.ViewCards, result.UserModification.CardDiffs, _structure.CardLevelExpMap,
				                             () =>
				{
					// ミッションindexに戻る
					AppApplication.SwitchController<QuestIndexController>();
				});
			});
		}
		
		// 通知ポップアップを表示チェック
		private void CheckNotificationPopup(UserModification userModification, Action omComplete)
		{
			// 好感度差分演出を表示していいか？
			var diffs = userModification.GetCompositeDiffs();

			// With no composite diffs the card animation is skipped. Otherwise it plays first and
			// the story unlocks follow in its completion, so in both branches the stories come
			// last.
			if (diffs.Count == 0)
			{
				// ストーリーアンロック演出
				SwitchUnlockedStory(userModification.UnlockedStories, omComplete);
			}
			else
			{
				// ストーリーアンロック演出
				var onCompleteCardModificationAnimation = new Action(() =>
				{
					SwitchUnlockedStory(userModification.UnlockedStories, omComplete);
				});

				// 好感度差分を画面全体に表示
				SwitchCardModificationAnimation(userModification, onCompleteCardModificationAnimation);
			}
		}

		// アンロックストーリーをだす
		private void SwitchUnlockedStory(List<Story> unlockedStories, Action omComplete)
		{
			// notificationをどんどん表示
			if (unlockedStories == null || unlockedStories.Count == 0)
			{
				// ほかに表示するものがないなら終了
				if (omComplete != null)
				{
					// A null completion is tolerated, and with no stories the chain ends here.
					omComplete();
				}
			}
			else
			{
				// ストーリー表示演出を入れ込む
				var controllerParameter = UnlockedStoryController.GenerateParameter(unlockedStories, null, omComplete);
				// The completion is passed on to UnlockedStoryController so the chain continues
				// after the stories; the loading view is invisible.
				AppApplication.AddSubController<UnlockedStoryController>(controllerParameter, null, Loading.LoadingViewType.Invisible);
			}    
		}

		// カードアニメーションを表示する
		private void SwitchCardModificationAnimation(UserModification userModification, Action omComplete)
		{
			var controllerParameter = CardModificationAnimationSubController.GenerateParameter(userModification, omComplete);
			AppApplication.AddSubController<CardModificationAnimationSubController>(controllerParameter, null, Loading.LoadingViewType.Invisible);
		}

		// Live2d表示
		public void ShowLive2d()
		{
			// Both visibility toggles do nothing when no Live2D controller exists.
			if (_live2dController != null)
			{
				_live2dController.IsVisible = true;
			}
		}
		
		// Live2d非表示
		public void HideLive2d()
		{
			if (_live2dController != null)
			{
				_live2dController.IsVisible = false;
			}
		}
		
		void Update()
		{
			// Runs each frame once both objects exist; Unity's bool conversion also treats
			// destroyed objects as missing.
			if (_live2dController && _live2dAnchor)
			{
				// anchor表示位置を元にライブ2Dを表示する
				var frontPosition =
					_frontendLayer.Camera.WorldToScreenPoint(_live2dAnchor.transform.position);
				// Maps the anchor through the front camera's screen space into the Live2D camera's
				// world space, so the model tracks the animated anchor even though the two layers
				// use different cameras.
				_live2dController.transform.position =
					_live2dLayer.Camera.ScreenToWorldPoint(frontPosition);
			}
		}
		
		public override void OnClickedBackButton()
		{
			// 何も動作しない
		}
		
		// チュートリアル開始
		private void ShowTutorial()
		{
			// このあとの処理
			Action omlasted = () =>
			{
				var createdMurmur = new StringBuilder();
				createdMurmur.Append("せっかくだから");
				createdMurmur.AppendLine();
				createdMurmur.Append("<color=#fe4e46>お気に入り生徒</color>を探してみようよ♪");

				// Last tutorial message; its callback leaves for favorite-character selection.
				_tutorialRoot.DisplayTutorialMessage(_frontendLayer.Canvas.gameObject, createdMurmur.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.JOY, () =>
				{
					// お気に入り生徒選択画面へ
					AppApplication.SwitchController<SelectFavoriteCharacterController>();
				});
			};

			// 1つ目の処理
			Action omcale = () =>
			{
				var createdMurmur = new StringBuilder();
				createdMurmur.Append("それにしても、");
				createdMurmur.AppendLine();
				createdMurmur.Append("ここまでにいろんな生徒に会えたよね");
				
				_tutorialRoot.DisplayTutorialMessage(_frontendLayer.Canvas.gameObject, createdMurmur.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.DEFAULT, omlasted);
			};

			// Shown first. Its completion runs omcale, whose completion runs omlasted, and the
			// lambdas are declared in reverse so that each can refer to the next.
			var murmur = new StringBuilder();
			murmur.Append("お疲れさま、かっこよかったよ♪");
			murmur.AppendLine();
			murmur.Append("これからもその調子で頑張ってね");
			
			_tutorialRoot.DisplayTutorialMessage(_frontendLayer.Canvas.gameObject, murmur.ToString(), TutorialMessagePositionType.CENTER, TutorialMessageCharacterExpressionType.JOY, omcale);
		}
	}

}
