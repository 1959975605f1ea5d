/*
 * Plays "scene3" with no start frame override, and moves on by time rather than a tap.
 */
using Lorderix.SpriteStudio;

namespace Lorderix.LoginBonusAnimations
{
	/// <summary>
	/// Plays "scene3" once.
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
