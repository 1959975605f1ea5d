using Lorderix.SpriteStudio;

namespace Lorderix.LoginBonusAnimations
{
	/// <summary>
	/// The rest of the "scene1" motion after the present line, from frame 40.
	/// </summary>
	public class Scene1_3 : Scene
	{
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
				return WaitType.Time;
			}
		}

		public override int StartFrame 
		{
			get 
			{
				// Scene1_2 の終了と合わせる
				return 40;
			}
		}
	}
}
