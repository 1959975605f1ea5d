/*
 * Plays the login bonus animation for one Result. onWillAppear queues the scene steps with the
 * result's messages, then waits for that day's sprite prefab and five sound effects to load before
 * completing the transition. onAppear creates the prefab, ties sound effects to given frames and
 * plays the queued steps. When the steps end, the controller removes itself and then calls the
 * caller's completion action.
 */
using System;
using System.Collections.Generic;
using GameKit;
using Lorderix.SpriteStudio;
using Lorderix.LoginBonuses;
using Lorderix.LoginBonusAnimations;
using UnityEngine;
using UnityEngine.UI;

namespace Lorderix {
	/// <summary>
	/// ログインボーナスアニメーションを再生するControllerです。
	/// </summary>
	public class LoginBonusAnimationController:AppSceneSubController {
		/// <summary>
		/// シーン名です。
		/// </summary>
		public static string SceneName { get { return "LoginBonusAnimation"; } }

		/// <summary>
		/// Holds the scene queue built in onWillAppear and played in onAppear.
		/// </summary>
		AnimationPlayer _animationPlayer = new AnimationPlayer();

		[SerializeField]
		SpriteStudioLayer _spriteStudioLayer = null;

		[SerializeField]
		HyphenationJpn _talkText = null;

		[SerializeField]
		HyphenationJpn _itemText = null;

		/// <summary>
		/// Called after removal, and only if not null.
		/// </summary>
		Action _onComplete = null;

		/// <summary>
		/// Set by the asynchronous load; onAppear reads it because the transition completes only
		/// after loading has finished.
		/// </summary>
		GameObject _prefab = null;
		GameKit.Asset _sound1_1 = null;
		GameKit.Asset _sound1_2 = null;
		GameKit.Asset _sound2_1 = null;
		GameKit.Asset _sound2_2 = null;
		GameKit.Asset _sound4_1 = null;

		/// <summary>
		/// 指定した結果からGameKit.ControllerParameterを作成します。
		/// </summary>
		/// <returns>The parameter.</returns>
		/// <param name="result">Result.</param>
		public static ControllerParameter GenerateParameter(Result result, Action onComplete) {
			var param = new ControllerParameter();
			param["result"] = result;
			param["on_complete"] = onComplete;
			return param;
		}

		/// <summary>
		/// AppSceneが表示される時に呼び出されます.
		/// 子クラスではControllerの遷移が開始された時の処理を定義できます.
		/// </summary>
		/// <param name="controllerParameter">パラメータ.</param>
		/// <param name="completion">完了処理.</param>
		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion) {
			
			// result.Messages needs at least five entries (indexes 0 to 4), or the indexing below
			// throws.
			var result = controllerParameter.GetValue<Result>("result");
			this._onComplete = controllerParameter.GetValue<Action>("on_complete");

			// The first two scenes take the awaiter list by ref, so they can add their own loading
			// tasks to the same wait as the prefab and sounds.
			var awaiter = new List<AsyncTask>();
			this._animationPlayer.EnqueueScene(new LoginBonusAnimations.Scene1_1(this._talkText, result.Messages[0], result.ViewContents, ref awaiter));
			this._animationPlayer.EnqueueScene(new LoginBonusAnimations.Scene1_2(this._talkText, result.Messages[1], ref awaiter));
			this._animationPlayer.EnqueueScene(new LoginBonusAnimations.Scene1_3());
			this._animationPlayer.EnqueueScene(new LoginBonusAnimations.Scene1Loop(this._itemText, result.Messages[2]));
			this._animationPlayer.EnqueueScene(new LoginBonusAnimations.Scene2());
			this._animationPlayer.EnqueueScene(new LoginBonusAnimations.Scene2Loop(this._itemText, result.Messages[3]));
			this._animationPlayer.EnqueueScene(new LoginBonusAnimations.Scene3());
			this._animationPlayer.EnqueueScene(new LoginBonusAnimations.Scene3Loop(this._talkText, result.Messages[4]));
			this._animationPlayer.EnqueueScene(new LoginBonusAnimations.Scene4());

			// Day is zero-based here: Day 0 loads the prefab named loginBonus_day1.
			awaiter.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("login_bonus_animation", "loginBonus_day" + (result.Day + 1), prefab => { this._prefab = prefab; }));

			_sound1_1 = AssetDictionary.GetSoundEffect("login_display");
			// Each sound asset is kept in a field for playback in onAppear, and its load task
			// joins the same wait.
			awaiter.Add(_sound1_1.GetMainAssetAsync<AudioClip>(null));

			_sound1_2 = AssetDictionary.GetSoundEffect("login_item_focus");
			awaiter.Add(_sound1_2.GetMainAssetAsync<AudioClip>(null));

			_sound2_1 = AssetDictionary.GetSoundEffect("login_item_stamp");
			awaiter.Add(_sound2_1.GetMainAssetAsync<AudioClip>(null));

			_sound2_2 = AssetDictionary.GetSoundEffect("alert");
			awaiter.Add(_sound2_2.GetMainAssetAsync<AudioClip>(null));

			_sound4_1 = AssetDictionary.GetSoundEffect("login_hide");
			awaiter.Add(_sound4_1.GetMainAssetAsync<AudioClip>(null));

			// completion runs only after the coroutine has waited on every collected task, which
			// is what lets onAppear use _prefab.
			AsyncTaskRunner.RunMainThreadCoroutine(SpriteStudioUtil.WaitLoadingCoroutine(awaiter), () => completion(ControllerTransitionStatus.Completed));
		}

		/// <summary>
		/// AppSceneが表示された時に呼び出されます.
		/// 子クラスではControllerのアクションが表示を開始した時の処理を定義できます.
		/// セットアップやコンポーネントの描画の前に呼び出されます.
		/// </summary>
		protected override void onAppear() {
			var controller = this._spriteStudioLayer.Create(_prefab);

			// シーン1SE
			FrameEvent.Create(controller, "scene1", 14, () => CommonAudioPlayer.PlaySEAsync(_sound1_1, 1f));
			// Each FrameEvent ties a sound to a frame number of a named animation on this
			// instance; for example, login_item_stamp plays at frame 0 of scene2.
			FrameEvent.Create(controller, "scene1", 71, () => CommonAudioPlayer.PlaySEAsync(_sound1_2, 1f));

			// シーン2SE
			FrameEvent.Create(controller, "scene2", 0, () => CommonAudioPlayer.PlaySEAsync(_sound2_1, 1f));
			FrameEvent.Create(controller, "scene2", 19, () => CommonAudioPlayer.PlaySEAsync(_sound2_2, 1f));
	
			// シーン4SE
			FrameEvent.Create(controller, "scene4", 16, () => CommonAudioPlayer.PlaySEAsync(_sound4_1, 1f));
		
			// RemoveController is called before _onComplete, so the caller's action runs after
			// this controller has been removed.
			StartCoroutine(_animationPlayer.PlayCoroutine(controller, () => {
				AppApplication.RemoveController(this);
				if (this._onComplete != null) {
					this._onComplete();
				}
			}));
		}

		/// <summary>
		/// Forwards each screen tap to AnimationPlayer.Click; how a tap affects the current scene
		/// is decided there.
		/// </summary>
		public void OnClickedScreen() {
			if (this._animationPlayer != null) {
				this._animationPlayer.Click();
			}
		}

	}
}
