/*
 * Builds the gacha card-reveal animation as a queue of SpriteStudio scenes and starts loading the
 * assets each scene needs. GenerateQueue requests nine sound effects, enqueues a two-scene opening
 * for the given time range, then adds one AppearScene and one looping Scene for every card through
 * the MotionNames factories. Those factories call LoadTexture, which appends asynchronous loads to
 * the caller's loadingTasks list; their callbacks fill the scene's texture fields. Just before a
 * scene plays, OnWillPlay swaps the loaded textures into material table slots, rescales the
 * character and name parts and may schedule the voice. AppearScene also registers rarity-specific
 * sound cues on animation frames, and textures still null at that point are skipped.
 */
using UnityEngine;
using Library_SpriteStudio.Control;
using System.Collections.Generic;
using GameKit;
using System;
using Lorderix.SpriteStudio;
using Lorderix.Cards;

namespace Lorderix.GachaAnimations
{
	/// <summary>
	/// Motion-name constants plus factories that turn one card's data into its reveal scene and its
	/// loop scene.
	/// </summary>
	static class MotionNames
	{
		/// <summary>
		/// Each time range has a one-shot motion and a matching "_roop" loop; timeRange "evening"
		/// in GenerateQueue builds exactly the Evening and EveningLoop names.
		/// </summary>
		public const string Morning = "scene1_morning";
		public const string MorningLoop = "scene1_morning_roop";

		public const string Evening = "scene1_evening";
		public const string EveningLoop = "scene1_evening_roop";

		public const string Night = "scene1_night";
		public const string NightLoop = "scene1_night_roop";

		/// <summary>
		/// Creates the reveal scene for one card. The sound assets are shared objects loaded once
		/// by GenerateQueue and only passed through for AppearScene's frame cues; the card's own
		/// textures and voice are queued onto loadingTasks here.
		/// </summary>
		public static Scene GenerateAppearScene(RareType rareType, int cardId, int characterId, bool specialCard, Asset voiceAsset, Asset soundTurnOver, Asset soundHR, Asset soundSR, Asset soundUR, Asset soundMR, Asset soundOK, Asset soundTouch, Asset soundGachaPetal, Asset soundPetal, ref List<AsyncTask> loadingTasks)
		{
			// The enum name becomes part of the motion, e.g. RareType.SR gives
			// "scene_cardAppear_SR", or "scene_cardAppear_SR_voice" when a voice asset exists, so
			// a motion with that name must exist for every rarity passed in.
			string appearMotion = "scene_cardAppear_" + rareType;

			if (voiceAsset != null)
			{
				appearMotion += "_voice";
			}

			// UR, and any rarity that compares at or above it in the enum, waits for
			// WaitType.Action; lower rarities wait for a tap.
			WaitType waitType = rareType >= Lorderix.Cards.RareType.UR ? WaitType.Action : WaitType.Tap;

			AppearScene scene = new AppearScene(appearMotion, waitType, rareType, soundTurnOver, soundHR, soundSR, soundUR, soundMR, soundOK, soundTouch, soundGachaPetal, soundPetal);
			// The scene is returned at once, but its textures stay null until the queued tasks
			// complete.
			scene.LoadTexture(cardId, specialCard, characterId, voiceAsset, ref loadingTasks);
			return scene;
		}

		/// <summary>
		/// Builds the looping scene that follows a reveal, e.g. "scene_cardAppear_MR_roop" for MR.
		/// It loads the same card textures again but passes no voice, so it never gets a message
		/// texture or plays a voice.
		/// </summary>
		public static Scene GenerateLoopScene(RareType rareType, int cardId, int characterId, bool specialCard, ref List<AsyncTask> loadingTasks)
		{
			string loopMotion = "scene_cardAppear_" + rareType + "_roop";
			Scene scene = new Scene(loopMotion, WaitType.Tap);
			scene.LoadTexture(cardId, specialCard, characterId, null, ref loadingTasks);
			return scene;
		}
	}

	/// <summary>
	/// One SpriteStudio scene: a motion name, how playback waits, and up to five optional textures
	/// that OnWillPlay injects into the controller.
	/// </summary>
	public class Scene : SpriteStudio.Scene
	{
		/// <summary>
		/// Multipliers applied on top of the size-derived scale of the name part and the character
		/// part in OnWillPlay.
		/// </summary>
		private const float CharacterNameScale = 0.74f;
		private const float CharacterScale = 1.1f;

		string _motionName;
		WaitType _waitType;

		/// <summary>
		/// Filled by LoadTexture's callbacks; null until the matching load finishes, and OnWillPlay
		/// skips any still null.
		/// </summary>
		Texture2D _texture;
		Texture2D _transparentTexture;
		Texture2D _blurTexture;

		Texture2D _nameTexture;
		Texture2D _messageTexture;

		/// <summary>
		/// A scene made only through this constructor loads nothing, so OnWillPlay has no texture
		/// or voice to apply, as with the opening scenes in GenerateQueue.
		/// </summary>
		public Scene (string motionName, WaitType waitType)
		{
			this._motionName = motionName;
			this._waitType = waitType;
		}

		public override string MotionName
		{
			get
			{
				return this._motionName;
			}
		}
		//読み込み進捗を表示するためにAssetも保持する
		public Asset VoiceAsset{get; set;}

		public override WaitType WaitType
		{
			get
			{
				return this._waitType;
			}
		}

		/// <summary>
		/// Appends four texture loads, plus up to two more when a voice asset is given, to the
		/// caller's list without waiting for them. Each callback writes its own field, so
		/// completion order does not matter.
		/// </summary>
		public void LoadTexture(int cardId, bool specialCard, int characterId, Asset voiceAsset, ref List<AsyncTask> loadingTasks)
		{
			loadingTasks.Add(Card.GetFullsizeNoFrameImageAsset(cardId, false, specialCard).GetMainAssetAsync<Texture2D> (t => {
				this._texture = t;
			}));
			loadingTasks.Add(Card.GetTransparentImageAsset(cardId, false).GetMainAssetAsync<Texture2D> (t => {
				this._transparentTexture = t;
			}));
			loadingTasks.Add(Card.GetBlurImageAsset(cardId, false, false).GetMainAssetAsync<Texture2D> (t => {
				this._blurTexture = t;
			}));

			loadingTasks.Add(GetCharacterNameImageAsset(characterId).GetMainAssetAsync<Texture2D>(t => {
				this._nameTexture = t;
			}));

			// The message image is requested whenever a voice asset exists, regardless of the
			// download setting checked below.
			if (voiceAsset != null)
			{
				loadingTasks.Add(GetCharacterMessageImageAsset(characterId).GetMainAssetAsync<Texture2D>(t => {
					this._messageTexture = t;
				}));
				// VoiceAsset is only set, and the clip only preloaded, when the user allows voice
				// download; otherwise it stays null and OnWillPlay skips voice playback.
				if (LocalUserSetting.SharedInstance.DownloadVoice)
				{
					VoiceAsset = voiceAsset;
					loadingTasks.Add(VoiceAsset.GetMainAssetAsync<AudioClip> (null));
				}
			}
		}

		/// <summary>
		/// Runs just before the motion starts. Each texture goes to a fixed material-table index: 2
		/// full-size, 3 blur, 4 transparent, 5 name, 6 message.
		/// </summary>
		public override void OnWillPlay(SpriteStudio.Controller animation)
		{
			if (_texture) animation.Root.TextureChangeTableMaterial (2, _texture);
			if (_blurTexture) animation.Root.TextureChangeTableMaterial (3, _blurTexture);

			if (_transparentTexture) {
				animation.Root.TextureChangeTableMaterial (4, _transparentTexture);
				Parts partsFullsize = animation.FindParts ("fullsize");
				// The fullsize part is scaled from the transparent texture's size: height scale is
				// height × 1.1875 / 760 × 1.1, so a 760-pixel-tall texture gives 1.30625, while
				// the width first passes through GetImageWidth for TransparentChromaPack.
				partsFullsize.Scaling = new Vector3 (TextureTypeExtension.GetImageWidth (TextureType.TransparentChromaPack, _transparentTexture.width) * 1.1875f / 760f * CharacterScale, _transparentTexture.height * 1.1875f / 760f * CharacterScale, 1f);
			}

			if (_nameTexture)
			{
				animation.Root.TextureChangeTableMaterial (5, _nameTexture);
				Parts partsName = animation.FindParts ("name");
				// Same approach for the name part with 400 × 120 as the reference size: a
				// 120-pixel-tall name image gives a height scale of 120 / 120 × 0.74 = 0.74.
				partsName.Scaling = new Vector3 (TextureTypeExtension.GetImageWidth (TextureType.TransparentChromaPack, _nameTexture.width) / 400f * CharacterNameScale, _nameTexture.height / 120f * CharacterNameScale, 1f);
			}

			if (_messageTexture) animation.Root.TextureChangeTableMaterial (6, _messageTexture);

			// The voice plays through an action chain after a 1.0 wait rather than at once; only
			// reveal scenes with voice download allowed ever reach this.
			if (VoiceAsset != null)
			{
				ActionChainManager.Create()
								.Wait(1.0f)
								.Add(()=>
								{
									CommonAudioPlayer.PlayVoiceAsync (VoiceAsset, 1.0f);
								})
								.Execute();
			}
		}

		/// <summary>
		/// Builds the whole playback queue. cardIds, characterIds, rareTypes, voiceAssetCodes and
		/// specialCards are read in parallel by index, so each must hold at least cardIds.Count
		/// entries. Loads are only started here and added to loadingTasks; for n cards the queue
		/// holds 2 + 2n scenes.
		/// </summary>
		public static AnimationPlayer GenerateQueue(string timeRange, List<int> cardIds, List<int> characterIds, List<RareType> rareTypes, List<string> voiceAssetCodes, List<bool> specialCards, List<int> newCardIds, ref List<AsyncTask> loadingTasks)
		{
			// アニメーションキュー作成

			AnimationPlayer queue = new AnimationPlayer ();

			// ロード
			Asset soundTurnOver = AssetDictionary.GetSoundEffect ("gacha_turn_over");
			// One instance of each sound asset is shared by every AppearScene in the queue, so
			// each sound is requested once per queue rather than once per card.
			Asset soundHR = AssetDictionary.GetSoundEffect ("gacha_card_hr");
			Asset soundSR = AssetDictionary.GetSoundEffect ("gacha_card_sr");
			Asset soundUR = AssetDictionary.GetSoundEffect ("gacha_card_ur");
			Asset soundMR = AssetDictionary.GetSoundEffect ("gacha_card_mr");
			Asset soundOK = AssetDictionary.GetSoundEffect ("ok");
			Asset soundTouch = AssetDictionary.GetSoundEffect ("gacha_touch");
			Asset soundGachaPetal = AssetDictionary.GetSoundEffect ("gacha_petal");
			Asset soundPetal = AssetDictionary.GetSoundEffect ("petal");
			// A null callback only preloads the clip; the scenes later play these assets through
			// CommonAudioPlayer.
			loadingTasks.Add(soundTurnOver.GetMainAssetAsync<AudioClip> (null));
			loadingTasks.Add(soundHR.GetMainAssetAsync<AudioClip> (null));
			loadingTasks.Add(soundSR.GetMainAssetAsync<AudioClip> (null));
			loadingTasks.Add(soundUR.GetMainAssetAsync<AudioClip> (null));
			loadingTasks.Add(soundMR.GetMainAssetAsync<AudioClip> (null));
			loadingTasks.Add(soundOK.GetMainAssetAsync<AudioClip> (null));
			loadingTasks.Add(soundTouch.GetMainAssetAsync<AudioClip> (null));
			loadingTasks.Add(soundGachaPetal.GetMainAssetAsync<AudioClip> (null));
			loadingTasks.Add(soundPetal.GetMainAssetAsync<AudioClip> (null));



			// 出現前
			Scene scene1 = new Scene("scene1_" + timeRange, WaitType.Time);
			// Opening for the chosen time range: a one-shot motion that waits on time, then its
			// "_roop" loop that waits for a tap, e.g. "scene1_night" then "scene1_night_roop".
			queue.EnqueueScene(scene1);

			Scene scene1Loop = new Scene("scene1_" + timeRange + "_roop", WaitType.Tap);
			queue.EnqueueScene(scene1Loop);

			// 全カード
			for (int i = 0; i < cardIds.Count; i++)
			{
				int cardId = cardIds [i];
				RareType rareType = rareTypes [i];
				int characterId = characterIds [i];
				bool specialCard = specialCards [i];

				// A null or empty code means the card has no voice, which selects the non-voice
				// motion and skips the message image.
				Asset voiceAsset = string.IsNullOrEmpty (voiceAssetCodes[i]) ? null : GameKit.SingletonInstance<GameKit.AssetManager>.SharedInstance.GetAsset(voiceAssetCodes[i]);

				// Each card adds its reveal followed by its loop, so with two cards the order is
				// opening, opening loop, reveal 1, loop 1, reveal 2, loop 2.
				queue.EnqueueScene(MotionNames.GenerateAppearScene (rareType, cardId, characterId, specialCard, voiceAsset, soundTurnOver, soundHR, soundSR, soundUR, soundMR, soundOK, soundTouch, soundGachaPetal, soundPetal, ref loadingTasks));
				queue.EnqueueScene(MotionNames.GenerateLoopScene (rareType, cardId, characterId, specialCard, ref loadingTasks));
			}
			return queue;
		}

		/// <summary>
		/// Looked up by character id in a bundle path, e.g. id 12 gives
		/// "image/gacha/character_name/12.png.unity3d".
		/// </summary>
		static Asset GetCharacterNameImageAsset(int id)
		{
			string assetCode = "image/gacha/character_name/" + id + ".png.unity3d";
			return SingletonInstance<AssetManager>.SharedInstance.GetAsset (assetCode);
		}

		/// <summary>
		/// Unlike the name image, the message image is addressed by a URL under the web resource
		/// base rather than a bundle code.
		/// </summary>
		static Asset GetCharacterMessageImageAsset(int id)
		{
			string assetCode = UrlUtil.Combine (ServerConsts.WebResourceBaseURL, "images/gacha/character_message/" + id + ".jpg");
			return SingletonInstance<AssetManager>.SharedInstance.GetAsset (assetCode);
		}
	}

	/// <summary>
	/// Reveal scene that also fires sound effects on specific frames of its motion, with the cue
	/// list chosen by rarity.
	/// </summary>
	public class AppearScene : Scene
	{
		/// <summary>
		/// The frame callbacks read these fields when they fire, not when they are registered.
		/// </summary>
		RareType _rareType;

		Asset _soundTurnOver;
		Asset _soundHR;
		Asset _soundSR;
		Asset _soundUR;
		Asset _soundMR;
		Asset _soundOK;
		Asset _soundTouch;
		Asset _soundGachaPetal;
		Asset _soundPetal;

		public AppearScene(string motionName, WaitType waitType, RareType rareType, Asset soundTurnOver, Asset soundHR, Asset soundSR, Asset soundUR, Asset soundMR, Asset soundOK, Asset soundTouch, Asset soundGachaPetal, Asset soundPetal) : base(motionName, waitType)
		{
			this._rareType = rareType;
			this._soundTurnOver = soundTurnOver;
			this._soundHR = soundHR;
			this._soundSR = soundSR;
			this._soundUR = soundUR;
			this._soundMR = soundMR;
			this._soundOK = soundOK;
			this._soundTouch = soundTouch;
			this._soundGachaPetal = soundGachaPetal;
			this._soundPetal = soundPetal;
		}

		public override void OnWillPlay(SpriteStudio.Controller animation)
		{
			// Base setup runs first so textures, scaling and the delayed voice are in place before
			// the frame cues are registered.
			base.OnWillPlay (animation);

			// N, R and HR share a short timeline: turn-over at frame 0, _soundHR at 14, OK at 18,
			// then touch cues five frames apart from 34; N gets one touch, R two, HR three.
			if (_rareType == RareType.N)
			{
				FrameEvent.Create (animation, MotionName, 0, () => { CommonAudioPlayer.PlaySEAsync (_soundTurnOver); });
				FrameEvent.Create (animation, MotionName, 14, () => { CommonAudioPlayer.PlaySEAsync (_soundHR); });
				FrameEvent.Create (animation, MotionName, 18, () => { CommonAudioPlayer.PlaySEAsync (_soundOK); });
				FrameEvent.Create (animation, MotionName, 34, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				return;
			}
			if (_rareType == RareType.R)
			{
				FrameEvent.Create (animation, MotionName, 0, () => { CommonAudioPlayer.PlaySEAsync (_soundTurnOver); });
				FrameEvent.Create (animation, MotionName, 14, () => { CommonAudioPlayer.PlaySEAsync (_soundHR); });
				FrameEvent.Create (animation, MotionName, 18, () => { CommonAudioPlayer.PlaySEAsync (_soundOK); });
				FrameEvent.Create (animation, MotionName, 34, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 39, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				return;
			}

			if (_rareType == RareType.HR)
			{
				FrameEvent.Create (animation, MotionName, 0, () => { CommonAudioPlayer.PlaySEAsync (_soundTurnOver); });
				FrameEvent.Create (animation, MotionName, 14, () => { CommonAudioPlayer.PlaySEAsync (_soundHR); });
				FrameEvent.Create (animation, MotionName, 18, () => { CommonAudioPlayer.PlaySEAsync (_soundOK); });
				FrameEvent.Create (animation, MotionName, 34, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 39, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 44, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				return;
			}

			// SR, UR and MR share a longer timeline: petal sounds at 55 and 100, the rarity's own
			// sound at 144, OK at 151, then touches every five frames from 167: four for SR, five
			// for UR, six for MR. Any other rarity registers no cues.
			if (_rareType == RareType.SR)
			{
				FrameEvent.Create (animation, MotionName, 0, () => { CommonAudioPlayer.PlaySEAsync (_soundTurnOver); });
				FrameEvent.Create (animation, MotionName, 55, () => { CommonAudioPlayer.PlaySEAsync (_soundGachaPetal); });
				FrameEvent.Create (animation, MotionName, 100, () => { CommonAudioPlayer.PlaySEAsync (_soundPetal); });
				FrameEvent.Create (animation, MotionName, 144, () => { CommonAudioPlayer.PlaySEAsync (_soundSR); });
				FrameEvent.Create (animation, MotionName, 151, () => { CommonAudioPlayer.PlaySEAsync (_soundOK); });
				FrameEvent.Create (animation, MotionName, 167, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 172, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 177, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 182, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				return;
			}

			if (_rareType == RareType.UR)
			{
				FrameEvent.Create (animation, MotionName, 0, () => { CommonAudioPlayer.PlaySEAsync (_soundTurnOver); });
				FrameEvent.Create (animation, MotionName, 55, () => { CommonAudioPlayer.PlaySEAsync (_soundGachaPetal); });
				FrameEvent.Create (animation, MotionName, 100, () => { CommonAudioPlayer.PlaySEAsync (_soundPetal); });
				FrameEvent.Create (animation, MotionName, 144, () => { CommonAudioPlayer.PlaySEAsync (_soundUR); });
				FrameEvent.Create (animation, MotionName, 151, () => { CommonAudioPlayer.PlaySEAsync (_soundOK); });
				FrameEvent.Create (animation, MotionName, 167, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 172, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 177, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 182, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 187, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				return;
			}

			if (_rareType == RareType.MR)
			{
				FrameEvent.Create (animation, MotionName, 0, () => { CommonAudioPlayer.PlaySEAsync (_soundTurnOver); });
				FrameEvent.Create (animation, MotionName, 55, () => { CommonAudioPlayer.PlaySEAsync (_soundGachaPetal); });
				FrameEvent.Create (animation, MotionName, 100, () => { CommonAudioPlayer.PlaySEAsync (_soundPetal); });
				FrameEvent.Create (animation, MotionName, 144, () => { CommonAudioPlayer.PlaySEAsync (_soundMR); });
				FrameEvent.Create (animation, MotionName, 151, () => { CommonAudioPlayer.PlaySEAsync (_soundOK); });
				FrameEvent.Create (animation, MotionName, 167, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 172, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 177, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 182, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 187, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				FrameEvent.Create (animation, MotionName, 192, () => { CommonAudioPlayer.PlaySEAsync (_soundTouch); });
				return;
			}
		}
	}
}
