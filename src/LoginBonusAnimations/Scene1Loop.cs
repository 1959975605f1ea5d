/*
 * Fills the text just before the motion plays and empties it when the motion finishes; Scene2Loop
 * and Scene3Loop reuse this and change only the motion name.
 */
using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.LoginBonusAnimations
{
	/// <summary>
	/// Loops "scene1_loop" until a tap; the text shows the message meanwhile.
	/// </summary>
	public class Scene1Loop : Scene
	{
		HyphenationJpn _text;
		string _message;

		public Scene1Loop(HyphenationJpn text, string message)
		{
			this._text = text;
			this._message = message;
		}

		public override string MotionName 
		{
			get 
			{
				return "scene1_loop";
			}
		}

		public override WaitType WaitType 
		{
			get 
			{
				// タップまでループ
				return WaitType.Tap;
			}
		}

		public override void OnWillPlay(Controller animation)
		{
			this._text.Text = this._message;
		}

		public override void OnFinished(Controller animation)
		{
			// Emptied so the message shows only while this looping motion plays.
			this._text.Text = string.Empty;
		}
	}
}
