using Lorderix.SpriteStudio;

namespace Lorderix.LoginBonusAnimations
{
	/// <summary>
	/// "scene3": the character comes back for the closing line.
	/// </summary>
	public class Scene3 : Scene
	{
		public override string MotionName 
		{
			get 
			{
				return "scene3";
			}
		}

		public override WaitType WaitType 
		{
			get 
			{
				return WaitType.Time;
			}
		}
	}
}
