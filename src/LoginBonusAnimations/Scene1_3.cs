using Lorderix.SpriteStudio;

namespace Lorderix.LoginBonusAnimations
{
	/// <summary>
	/// The rest of the "scene1" motion, from frame 40 where Scene1_2 ends.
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
				return 40;
			}
		}
	}
}
