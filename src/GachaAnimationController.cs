/*
 * Plays a gacha reveal animation from card data carried in a controller parameter, then hands
 * control to a follow-up scene. GenerateParameter packs parallel arrays under string keys, and
 * onWillAppear reads them back. When no parameter arrives, onWillAppear makes six random
 * placeholder cards instead. onWillAppear builds the animation player and a list of loading tasks,
 * and reports completion once every task has finished. onAppear then instantiates the loaded
 * prefab and plays the queue, switching to the stored next controller when playback ends. If no
 * prefab was loaded, onAppear switches immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using UnityRandom = UnityEngine.Random;

using Lorderix.Gachas;
using static Lorderix.Loading;
using Lorderix.SpriteStudio;
using Lorderix.Cards;

namespace Lorderix
{
	public class GachaAnimationController : AppSceneController
	{
		#region Inspectors
		[SerializeField]
		private SpriteStudioLayer _spriteStudioLayer = null;
		#endregion

		#region Variables
		/// <summary>
		/// Assigned by the asset-load callback in onWillAppear; it stays null when the card list is
		/// empty, which makes onAppear skip the animation.
		/// </summary>
		private GameObject _prefab = null;
		/// <summary>
		/// Built in onWillAppear and played in onAppear; OnClicked forwards taps to it.
		/// </summary>
		private Lorderix.SpriteStudio.AnimationPlayer _player = null;
		/// <summary>
		/// Destination and its parameter are stored in onWillAppear and used by both exits in
		/// onAppear.
		/// </summary>
		private Type _nextSceneController = null;
		private GameKit.ControllerParameter _nextSceneControllerParameter = null;

		public static string SceneName
		{
			get { return "GachaAnimation"; }
		}

		protected override BgmType BGM
		{
			get { return BgmType.GachaTheme; }
		}
		#endregion

		#region MonoBehaviour
		#endregion

		#region SceneController
		public override void OnClickedBackButton()
		{
			// 戻るボタンを押せない
		}
		#endregion

		#region GachaController
		/// <summary>
		/// The keys written here must match the ones onWillAppear reads back with GetList and
		/// GetValue.
		/// </summary>
		public static GameKit.ControllerParameter GenerateParameter(int[] cardIds, int[] characterIds, bool[] specialCards, RareType[] rareTypes, string[] voiceAssetCodes, string timeRange, int[] newCardIds, Type nextSceneController, GameKit.ControllerParameter nextSceneControllerParameter)
		{
			GameKit.ControllerParameter parameter = new GameKit.ControllerParameter();
			parameter["card_ids"] = cardIds;
			parameter["character_ids"] = characterIds;
			parameter["special_cards"] = specialCards;
			parameter["rare_types"] = rareTypes;
			parameter["voice_asset_codes"] = voiceAssetCodes;
			parameter["time_range"] = timeRange;
			parameter["new_card_ids"] = newCardIds;
			parameter["next_scene_controller"] = nextSceneController;
			parameter["next_scene_controller_parameter"] = nextSceneControllerParameter;

			return parameter;
		}

		protected override void onWillAppear(GameKit.ControllerParameter controllerParameter, Action<GameKit.IControllerTransitionStatus> completion)
		{
			// With no parameter, six placeholder cards are made, one per rarity from N to MR, with
			// null special flags, null voice codes and no next controller.
			if (controllerParameter == null)
			{
				// The repeated value 1 is discarded by Select and only supplies six elements;
				// integer Range excludes its maximum, so card ids fall in 1..1000 and character
				// ids in 1..71.
				var cardIds = Enumerable.Repeat(1, 6).Select(_ => UnityRandom.Range(0, 1000) + 1).ToArray();
				var characterIds = Enumerable.Repeat(1, 6).Select(_ => UnityRandom.Range(0, 71) + 1).ToArray();
				var specialCards = default(bool[]);
				var rareTypes = new RareType[] { RareType.N, RareType.R, RareType.HR, RareType.SR, RareType.UR, RareType.MR };
				var voiceCodes = Enumerable.Repeat(default(string), 6).ToArray();
				var defaultTimeRange = "morning";
				var newCardIds = new int[] { };
				var nextSceneController = default(Type);
				var nextSceneControllerParameter = default(GameKit.ControllerParameter);
				controllerParameter = GenerateParameter(cardIds, characterIds, specialCards, rareTypes, voiceCodes, defaultTimeRange, newCardIds, nextSceneController, nextSceneControllerParameter);
			}

			var cardIdList = controllerParameter.GetList<int>("card_ids");
			var specialCardList = controllerParameter.GetList<bool>("special_cards");
			var characterIdList = controllerParameter.GetList<int>("character_ids");
			var rareTypeList = controllerParameter.GetList<RareType>("rare_types");
			var voiceAssetCodeList = controllerParameter.GetList<string>("voice_asset_codes");
			var timeRange = controllerParameter.GetValue<string>("time_range");
			var newCardIdList = controllerParameter.GetList<int>("new_card_ids");
			_nextSceneController = controllerParameter.GetValue<Type>("next_scene_controller");
			_nextSceneControllerParameter = controllerParameter.GetValue<GameKit.ControllerParameter>("next_scene_controller_parameter");

			// Completing early here leaves _prefab null, so onAppear goes straight to the next
			// controller.
			if (cardIdList.Count == 0)
			{
				completion(GameKit.ControllerTransitionStatus.Completed);
				return;
			}

			var loadingTasks = new List<GameKit.AsyncTask>();

			// The task list is passed by ref so GenerateQueue can register its own loads, and the
			// completion below waits on the whole list.
			this._player = Lorderix.GachaAnimations.Scene.GenerateQueue(timeRange, cardIdList, characterIdList, rareTypeList, voiceAssetCodeList, specialCardList, newCardIdList, ref loadingTasks);

			var scheme = GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset("sprite_studio/gacha_animation.unity3d");
			loadingTasks.Add(scheme.GetObjectAsync<GameObject>("assets/lorderix2_resources/asset_bundle/sprite_studio/gacha_animation/prefab/scene.prefab", prefab =>
			{
				_prefab = prefab;
			}));

			// Completion is reported only after the coroutine has waited on every task in
			// loadingTasks, including the prefab load.
			GameKit.AsyncTaskRunner.RunMainThreadCoroutine(SpriteStudioUtil.WaitLoadingCoroutine(loadingTasks), () =>
			{
				completion(GameKit.ControllerTransitionStatus.Completed);
			});
		}

		protected override void onAppear()
		{
			// UnityEngine.Object converts to false when null or destroyed, so a missing prefab
			// takes the else branch.
			if (this._prefab)
			{
				var controller = this._spriteStudioLayer.Create(this._prefab);
				this.StartCoroutine(this._player.PlayCoroutine(controller, () =>
				{
					AppApplication.SwitchController(this._nextSceneController, this._nextSceneControllerParameter, default(Action<GameKit.IController>), default(Action<GameKit.IControllerTransitionStatus>), LoadingViewType.Default);
				}));
			}
			else
			{
				AppApplication.SwitchController(this._nextSceneController, this._nextSceneControllerParameter, default(Action<GameKit.IController>), default(Action<GameKit.IControllerTransitionStatus>), LoadingViewType.Default);
			}
		}

		/// <summary>
		/// Taps are ignored until onWillAppear has created the player.
		/// </summary>
		public void OnClicked()
		{
			if (this._player != null)
			{
				this._player.Click();
			}
		}
		#endregion
	}
}
