/*
 * Plays one named SpriteStudio motion from an asset bundle prefab, optionally with a sound effect
 * at a given frame, then invokes the caller's callback and removes itself. onWillAppear loads the
 * prefab and awaits it before completing. onAppear instantiates the prefab, queues a single
 * OneShotAnimations scene and starts playback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameKit;
using Lorderix.SpriteStudio;

namespace Lorderix
{
	public class SimpleAnimationController : AppSceneSubController
	{

		public static string SceneName
		{
			get { return "SimpleAnimation"; }
		}

		[SerializeField]
		private SpriteStudioLayer _spriteStudioLayer;
		private GameObject _prefab;
		private string _asset;
		private string _prefabName;
		private string _motionName;
		private string _soundAssetCode;
		private int _soundFrame;
		private Action _callback;
		//プレハブを事前に読み込んでから表示する
		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			_asset = controllerParameter.GetValue<string>("asset");
			_prefabName = controllerParameter.GetValue<string>("prefab");
			_motionName = controllerParameter.GetValue<string>("motion");
			// The sound code and frame are optional; with no sound code, no sound frame event is
			// created.
			_soundAssetCode = controllerParameter.GetValue<string>("sound_asset_code", null);
			_soundFrame = controllerParameter.GetValue<int>("sound_frame", 0);
			_callback = controllerParameter.GetValue<Action>("callback", null);

			AsyncTaskRunner.RunMainThreadCoroutine(
				SpriteStudioUtil.WaitLoadingCoroutine(new List<AsyncTask>()
			{
				SpriteStudioUtil.GetAssetBundlePrefabAsync(_asset, _prefabName, prefab => { _prefab = prefab; })
			}), () => completion(ControllerTransitionStatus.Completed)
			);
		}

		protected override void onAppear()
		{
			Asset soundAsset;
			if (string.IsNullOrEmpty(_soundAssetCode))
			{
				soundAsset = null;
			}
			else
			{
				soundAsset = AssetManager.SharedInstance.GetAsset(_soundAssetCode);
				// The clip load for the sound is started here but not awaited before the frame
				// event is set up.
				soundAsset.GetMainAssetAsync<AudioClip>(null);
			}

			var spriteStudioAnimationController = _spriteStudioLayer.Create(_prefab);
			var animationPlayer = new AnimationPlayer();
			animationPlayer.EnqueueScene(new OneShotAnimations.Scene(_motionName));
			// The coroutine runs on the created animation object rather than on this controller.
			// When playback ends, the callback runs before the controller is removed.
			spriteStudioAnimationController.StartCoroutine(animationPlayer.PlayCoroutine(spriteStudioAnimationController, () =>
			{
				if (_callback != null)
				{
					_callback();
				}

				AppApplication.RemoveController(this);
			}));

			if (soundAsset != null)
			{
				// The sound plays when _motionName reaches _soundFrame, which is 0 when no frame
				// was supplied.
				SpriteStudio.FrameEvent.Create(spriteStudioAnimationController, _motionName, _soundFrame, () => { CommonAudioPlayer.PlaySEAsync(soundAsset, 1f); });
			}
		}
	}
}
