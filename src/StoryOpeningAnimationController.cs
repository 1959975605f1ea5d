/*
 * Plays a story title card: a SpriteStudio animation whose variant depends on the story type, with
 * title, subtitle and writer texts held in a canvas group that both scenes receive. onWillAppear
 * picks the variant, queues two scenes, fills the texts and waits for the prefab and a sound
 * effect to load. onAppear instantiates the prefab, registers the sound on six motion names and
 * starts playback. The end of playback and the back button both lead to Finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameKit;
using Lorderix.SpriteStudio;
using Lorderix.StoryOpeningAnimations;

namespace Lorderix
{
	public class StoryOpeningAnimationController : AppSceneSubController
	{

		public static string SceneName
		{
			get { return "StoryOpeningAnimation"; }
		}

		/// <summary>
		/// The story type is stored as an int and cast back to StoryType in onWillAppear.
		/// </summary>
		public static ControllerParameter GenerateParameter(StoryType storyType, string title, string subTitle, string writer, Action completion)
		{
			var controllerParameter = new ControllerParameter
			{
				{ "type", (int)storyType },
				{ "title", title },
				{ "sub_title", subTitle },
				{ "writer", writer },
				{"completion", completion },
			};
			return controllerParameter;
		}

		[SerializeField]
		private SpriteStudioLayer _spriteStudioLayer;
		[SerializeField]
		private CanvasGroup _textsCanvasGroup;
		[SerializeField]
		private Text _titleText;
		[SerializeField]
		private Text _subTitleText;
		[SerializeField]
		private Text _writerNameText;
		private Asset _sound;
		private GameObject _prefab;
		private Action _completion;
		private AnimationPlayer _animationPlayer = new AnimationPlayer();

		protected override void onWillAppear(ControllerParameter controllerParameter, Action<IControllerTransitionStatus> completion)
		{
			if (controllerParameter == null)
			{
				// Without parameters, a Main-type card with placeholder texts and no completion
				// action is shown.
				controllerParameter = GenerateParameter(StoryType.Main, "[サブタイトル]タイトル", "第00話", "ライター名", null);
			}

			var type = (StoryType)controllerParameter.GetValue<int>("type");
			_completion = controllerParameter.GetValue<Action>("completion");

			string typeName;
			// Main maps to "main" and Love to "mini", while Sub, Other and any other value all map
			// to "sub". The resulting name is passed to both scenes.
			switch (type)
			{
				case StoryType.Main:
					typeName = "main";
					break;
				case StoryType.Love:
					typeName = "mini";
					break;
				case StoryType.Sub:
					typeName = "sub";
					break;
				case StoryType.Other:
					typeName = "sub";
					break;
				default:
					typeName = "sub";
					break;
			}

			_animationPlayer.EnqueueScene(new Scene1(typeName, _textsCanvasGroup));
			_animationPlayer.EnqueueScene(new Scene2(typeName, _textsCanvasGroup));

			_titleText.text = controllerParameter.GetValue<string>("title");
			_subTitleText.text = controllerParameter.GetValue<string>("sub_title");
			// For example, a writer value of "A" is displayed as "written by A".
			_writerNameText.text = "written by " + controllerParameter.GetValue<string>("writer");
			var tasks = new List<AsyncTask>();
			tasks.Add(SpriteStudioUtil.GetAssetBundlePrefabAsync("story_opening_animation", "scene", prefab => { _prefab = prefab; }));
			_sound = AssetDictionary.GetSoundEffect("mission_random_gene");
			// The clip load for the sound joins the same task list, so the clip is ready before
			// onAppear registers the frame events.
			tasks.Add(_sound.GetMainAssetAsync<AudioClip>(null));
			AsyncTaskRunner.RunMainThreadCoroutine(SpriteStudioUtil.WaitLoadingCoroutine(tasks), () => completion(ControllerTransitionStatus.Completed));
		}

		protected override void onAppear()
		{
			var spriteStudioAnimationController = _spriteStudioLayer.Create(_prefab);
			// There is one frame event for each scene1 and scene2 motion of all three variants,
			// and each plays the same loaded sound at frame 6.
			FrameEvent.Create(spriteStudioAnimationController, "scene1_main", 6, () => { CommonAudioPlayer.PlaySEAsync(_sound, 1f); });
			FrameEvent.Create(spriteStudioAnimationController, "scene1_mini", 6, () => { CommonAudioPlayer.PlaySEAsync(_sound, 1f); });
			FrameEvent.Create(spriteStudioAnimationController, "scene1_sub", 6, () => { CommonAudioPlayer.PlaySEAsync(_sound, 1f); });
			FrameEvent.Create(spriteStudioAnimationController, "scene2_main", 6, () => { CommonAudioPlayer.PlaySEAsync(_sound, 1f); });
			FrameEvent.Create(spriteStudioAnimationController, "scene2_mini", 6, () => { CommonAudioPlayer.PlaySEAsync(_sound, 1f); });
			FrameEvent.Create(spriteStudioAnimationController, "scene2_sub", 6, () => { CommonAudioPlayer.PlaySEAsync(_sound, 1f); });

			StartCoroutine(_animationPlayer.PlayCoroutine(spriteStudioAnimationController, Finish));
		}

		public void OnClickedScreen()
		{
			if (_animationPlayer != null)
			{
				_animationPlayer.Click();
			}
		}

		public override void OnClickedBackButton()
		{
			Finish();
		}

		/// <summary>
		/// Finish removes the controller first and then runs the caller's completion, if there is
		/// one.
		/// </summary>
		private void Finish()
		{
			AppApplication.RemoveController(this);
			if (_completion != null)
			{
				_completion();
			}
		}
	}
}
