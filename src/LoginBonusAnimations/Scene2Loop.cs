using Lorderix.SpriteStudio;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.LoginBonusAnimations
{
	/// <summary>
	/// Loops "scene2_loop" with the message about the stamped reward until a tap.
	/// </summary>
	public class Scene2Loop : Scene
	{
		HyphenationJpn _text;
		string _message;

		public Scene2Loop(HyphenationJpn text, string message)
		{
			this._text = text;
			this._message = message;
		}

		public override string MotionName 
		{
			get 
			{
				return "scene2_loop";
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
			this._text.Text = string.Empty;
		}
	}
}
