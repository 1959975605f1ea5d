/*
 * Plays a two-layer SpriteStudio cut-in with three Live2D mini characters that ends in a success
 * or failure variant. onWillAppear reads the parameters, creates the characters and queues the
 * same three scenes on an upper and a lower AnimationPlayer. It then waits for the scene tasks and
 * the shared prefab to load before reporting completion. onAppear instantiates that prefab on both
 * layers, starts both players and pins the characters to parts of the lower instance, and screen
 * taps go to both players.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameKit;
using Lorderix.Live2d;
using Lorderix.QuestRiskyEventAnimations;
using Lorderix.SpriteStudio;

namespace Lorderix
{
	public class QuestRiskyEventAnimationController : AppSceneSubController
	{

		public static string SceneName
		{
			get { return "QuestRiskyEventAnimation"; }
		}

		/// <summary>
		/// Builds the parameter bag that onWillAppear reads, so these keys must match its GetValue
		/// keys. Ids and dresses have fixed defaults, so a caller passing only success gets the
		/// default trio in "mini" dress.
		/// </summary>
		public static ControllerParameter GenerateParameter(bool success, string centerCharacterId = "4", string leftCharacterId = "15", string rightCharacterId = "14", string centerCharacterDress = "mini", string leftCharacterDress = "mini", string rightCharacterDress = "mini", Action onFinished = null)
		{
			var controllerParameter = new ControllerParameter();
			controllerParameter["success"] = success;
			controllerParameter["center_character_id"] = centerCharacterId;
			controllerParameter["left_character_id"] = leftCharacterId;
			controllerParameter["right_character_id"] = rightCharacterId;
			controllerParameter["center_character_dress"] = centerCharacterDress;
			controllerParameter["left_character_dress"] = leftCharacterDress;
			controllerParameter["right_character_dress"] = rightCharacterDress;
			controllerParameter["on_finished"] = onFinished;
			return controllerParameter;
		}

		[SerializeField]
		private SpriteStudioLayer _upperSpriteStudioLayer;
		[SerializeField]
		private SpriteStudioLayer _lowerSpriteStudioLayer;
		[SerializeField]
		private Live2dLayer _live2dLayer;
		private GameObject _prefab;
		private SpriteStudio.AnimationPlayer _upperAnimationPlayer = new AnimationPlayer();
		private SpriteStudio.AnimationPlayer _lowerAnimationPlayer = new AnimationPlayer();
		private Live2dController _centerCharacter;
		private Live2dController _leftCharacter;
		private Live2dController _rightCharacter;
		private Action _onFinished;

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			if (controllerParameter == null)
			{
				// With no parameters the outcome is a coin flip: Random.Range(0, 2) with int
				// bounds returns 0 or 1, so success is true on 0. Every other value comes from
				// GenerateParameter's defaults.
				controllerParameter = GenerateParameter(UnityEngine.Random.Range(0, 2) == 0);
			}

			var success = controllerParameter.GetValue<bool>("success");
			_onFinished = controllerParameter.GetValue<Action>("on_finished", null);

			var centerCharacterId = controllerParameter.GetValue<string>("center_character_id");
			var leftCharacterId = controllerParameter.GetValue<string>("left_character_id");
			var rightCharacterId = controllerParameter.GetValue<string>("right_character_id");
			var centerCharacterDress = controllerParameter.GetValue<string>("center_character_dress");
			var leftCharacterDress = controllerParameter.GetValue<string>("left_character_dress");
			var rightCharacterDress = controllerParameter.GetValue<string>("right_character_dress");

			// The center character starts on "admission_01" at 1.39 scale, while both sides use
			// "idling_01" at 0.89. The scale is set right after CreateAsync returns, before any
			// loading is awaited.
			var centerCharacterAsset = Character.CreateMiniLive2dAsset(centerCharacterId, centerCharacterDress, "mini_character/admission_01");
			_centerCharacter = _live2dLayer.CreateAsync(centerCharacterAsset, null);
			_centerCharacter.transform.localScale = Vector3.one * 1.39f;
			var leftCharacterAsset = Character.CreateMiniLive2dAsset(leftCharacterId, leftCharacterDress, "mini_character/idling_01");
			_leftCharacter = _live2dLayer.CreateAsync(leftCharacterAsset, null);
			_leftCharacter.transform.localScale = Vector3.one * 0.89f;
			var rightCharacterAsset = Character.CreateMiniLive2dAsset(rightCharacterId, rightCharacterDress, "mini_character/idling_01");
			_rightCharacter = _live2dLayer.CreateAsync(rightCharacterAsset, null);
			_rightCharacter.transform.localScale = Vector3.one * 0.89f;

			// One list is passed by ref to every Scene1 and Scene2 constructor, then gets the
			// prefab load appended, and the whole list is awaited before the transition completes.
			// The first constructor argument is true for the upper player's scenes and false for
			// the lower's.
			var tasks = new List<AsyncTask>();
			_upperAnimationPlayer.EnqueueScene(new Scene1(true, _centerCharacter, _rightCharacter, _leftCharacter, ref tasks));
			_upperAnimationPlayer.EnqueueScene(new Scene2(true, success, _centerCharacter, _rightCharacter, _leftCharacter, ref tasks));
			_upperAnimationPlayer.EnqueueScene(new Scene2Loop(true, success));
			_lowerAnimationPlayer.EnqueueScene(new Scene1(false, _centerCharacter, _rightCharacter, _leftCharacter, ref tasks));
			_lowerAnimationPlayer.EnqueueScene(new Scene2(false, success, _centerCharacter, _rightCharacter, _leftCharacter, ref tasks));
			_lowerAnimationPlayer.EnqueueScene(new Scene2Loop(false, success));

			// The load callback fills _prefab, which onAppear reads, so onAppear relies on
			// completion being reported only after WaitLoadingCoroutine has finished every task.
			tasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("quest_risky_event_animation", "scene_separation", prefab => { _prefab = prefab; }));
			AsyncTaskRunner.RunMainThreadCoroutine(SpriteStudioUtil.WaitLoadingCoroutine(tasks), () => completion(ControllerTransitionStatus.Completed));
		}

		protected override void onAppear()
		{
			// Both layers instantiate the same prefab, but only the upper player has an end
			// handler. That handler removes this controller and then invokes _onFinished if one
			// was supplied.
			var spriteStudioAnimationController = _upperSpriteStudioLayer.Create(_prefab);
			StartCoroutine(_upperAnimationPlayer.PlayCoroutine(spriteStudioAnimationController, () =>
			{
				AppApplication.RemoveController(this);
				if (_onFinished != null)
				{
					_onFinished();
				}
			}));

			var spriteStudioAnimationControllerOverlay = _lowerSpriteStudioLayer.Create(_prefab);
			StartCoroutine(_lowerAnimationPlayer.PlayCoroutine(spriteStudioAnimationControllerOverlay, null));

			// Each Live2D character follows only the position of a named part of the lower
			// instance: "dammyMain" for the center, "dammyR" for the right and "dammyLeft" for the
			// left character.
			FollowSpriteStudioPart.Attach(_lowerSpriteStudioLayer, spriteStudioAnimationControllerOverlay, "dammyMain", _live2dLayer, _centerCharacter.gameObject, FollowSpriteStudioPart.FollowParameters.Position);
			FollowSpriteStudioPart.Attach(_lowerSpriteStudioLayer, spriteStudioAnimationControllerOverlay, "dammyR", _live2dLayer, _rightCharacter.gameObject, FollowSpriteStudioPart.FollowParameters.Position);
			FollowSpriteStudioPart.Attach(_lowerSpriteStudioLayer, spriteStudioAnimationControllerOverlay, "dammyLeft", _live2dLayer, _leftCharacter.gameObject, FollowSpriteStudioPart.FollowParameters.Position);
		}


		public void OnClickedScreen()
		{
			if (_upperAnimationPlayer != null)
			{
				_upperAnimationPlayer.Click();
			}

			if (_lowerAnimationPlayer != null)
			{
				_lowerAnimationPlayer.Click();
			}
		}
	}
}
