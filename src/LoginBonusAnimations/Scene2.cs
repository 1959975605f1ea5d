using Lorderix.SpriteStudio;

namespace Lorderix.LoginBonusAnimations
{
	/// <summary>
	/// "scene2": the day's stamp is put on the reward.
	/// </summary>
	public class Scene2 : Scene
	{
		public override string MotionName 
		{
			get 
			{
				return "scene2";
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
