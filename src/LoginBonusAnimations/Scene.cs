/*
 * Two login-bonus scenes that play consecutive frame ranges of the same "scene1" motion, the
 * second running from frame 29 to 40. Each shows its message in the talk text and plays its voice
 * when the motion stops, then clears the text when it finishes. Scene1_1 also loads seven item
 * images and seven amount images and injects them into the motion.
 */
using UnityEngine;
using System.Collections.Generic;
using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;
using Lorderix;
using Lorderix.Cards;
using GameKit;
using Lorderix.Structures;

namespace Lorderix.LoginBonusAnimations
{
	public class Scene1_1 : Scene
	{
		HyphenationJpn _talkText;
		string _message;
		Asset _voice;

		/// <summary>
		/// One slot per entry, indexed 0 to 6; the constructor reads contents[0] to contents[6], so
		/// contents needs at least seven items.
		/// </summary>
		Texture2D[] _itemTexture               = new Texture2D[7];
		Texture2D[] _amountTexture             = new Texture2D[7];

		public Scene1_1(HyphenationJpn talkText, string message, List<ViewContent> contents, ref List<AsyncTask> loadingTasks)
		{
			this._talkText = talkText;
			this._message = message;

			// items
			for(int i = 0; i < 7; i++)
			{
				// Copying i matters: the lambdas run later, and capturing the loop variable itself
				// would make every callback see 7 and index past the array.
				int index = i;
				loadingTasks.Add (contents [i].ImageAsset.GetMainAssetAsync<Texture2D> ((texture) => 
				{
					this._itemTexture [index] = texture;
				}));
			}

			// amounts
			for(int i = 0; i < 7; i++)
			{
				int index = i;
				Asset asset = Scene1_1.GetAmountImageAsset(contents[i].Amount, GetImageType(i));
				loadingTasks.Add (asset.GetMainAssetAsync<Texture2D> ((texture) => 
				{
					this._amountTexture [index] = texture;
				}));
			}

			// ボイスロード
			if (LocalUserSetting.SharedInstance.DownloadVoice)
			{
				// The voice is only loaded when the user allows voice download.
				this._voice = Character.GetVoiceAsset(1, "login");
				loadingTasks.Add(_voice.GetMainAssetAsync<AudioClip>(null));
			}
		}

		/// <summary>
		/// For days 0 to 6 this gives stripe, dot, stripe, dot, dot, stripe, dot; the parity flips
		/// from day 4, so days 3 and 4 are both dot.
		/// </summary>
		public string GetImageType(int day)
		{
			string type = "stripe";
			if (day < 4)
			{
				if (day % 2 == 0)
				{
					type = "stripe";
				}
				else
				{
					type = "dot";
				}
			}
			else
			{
				if (day % 2 == 0)
				{
					type = "dot";
				}
				else
				{
					type = "stripe";
				}
			}
			return type;
		}

		public static Asset GetAmountImageAsset(int id, string type)
		{
			// E.g. amount 100 with type "dot" resolves to
			// "image/login_bonus/amount/dot/100.png.unity3d".
			string assetCode = "image/login_bonus/amount/" + type + "/" + id + ".png.unity3d";
			return SingletonInstance<AssetManager>.SharedInstance.GetAsset(assetCode);
		}

		public override string MotionName 
		{
			get 
			{
				return "scene1";
			}
		}

		public override WaitType WaitType 
		{
			get 
			{
				// テキストを全て表示したらタップに移る
				return WaitType.TapWithStopping;
			}
		}

		public override void OnWillPlay(SpriteStudio.Controller animation)
		{
			for(int i = 0; i < _itemTexture.Length; i++)
			{
				// Each item image is written to two slots, 2+i and 9+i, and each amount image to
				// 16+i and 23+i, so indices 2 to 29 are all set.
				animation.Root.TextureChangeTableMaterial (2+i, _itemTexture[i]);
				animation.Root.TextureChangeTableMaterial (9+i, _itemTexture[i]);
			}

			for(int i = 0; i < _amountTexture.Length; i++)
			{
				animation.Root.TextureChangeTableMaterial (16+i, _amountTexture[i]);
				animation.Root.TextureChangeTableMaterial (23+i, _amountTexture[i]);
			}
		}

		/// <summary>
		/// Scene1_2 starts at frame 29, where this scene ends, so the two play the motion back to
		/// back.
		/// </summary>
		public override int EndFrame 
		{
			get 
			{
				return 29;
			}
		}

		public override void OnStopped(Controller animation)
		{
			CommonAudioPlayer.PlayVoiceAsync (_voice);
			this._talkText.Text = this._message;
		}

		public override void OnFinished(Controller animation)
		{
			// VoiceTextを外すためにはっきり書く
			this._talkText.Text = string.Empty;
		}
	}

	public class Scene1_2 : Scene
	{
		HyphenationJpn _talkText;
		string _message;
		Asset _voice;
		public Scene1_2(HyphenationJpn talkText, string message, ref List<AsyncTask> loadingTasks)
		{
			this._talkText = talkText;
			this._message = message;
			if (LocalUserSetting.SharedInstance.DownloadVoice)
			{
				this._voice = Character.GetVoiceAsset(1, "login_present");
				loadingTasks.Add (_voice.GetMainAssetAsync<AudioClip>(null));
			}
		}

		public override string MotionName 
		{
			get 
			{
				return "scene1";
			}
		}

		public override WaitType WaitType 
		{
			get 
			{
				return WaitType.TapWithStopping;
			}
		}

		public override int StartFrame 
		{
			get 
			{
				// 1本目のモーションの終了と合わせる
				return 29;
			}
		}

		public override int EndFrame 
		{
			get 
			{
				return 40;
			}
		}
		
		public override void OnStopped(Controller animation)
		{
			CommonAudioPlayer.PlayVoiceAsync (_voice);
			this._talkText.Text = this._message;
		}

		public override void OnFinished(Controller animation)
		{
			this._talkText.Text = string.Empty;
		}
	}
}
