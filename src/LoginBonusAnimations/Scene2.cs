/*
 * Plays the "scene2" motion from the base class's start frame, waiting by time, not for a tap.
 */
using Lorderix.SpriteStudio;

namespace Lorderix.LoginBonusAnimations
{
	/// <summary>
	/// Plays "scene2" once.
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
