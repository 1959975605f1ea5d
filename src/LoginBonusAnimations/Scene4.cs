/*
 * Plays "scene4" from the inherited start frame, waiting by time rather than for a tap.
 */
using Lorderix.SpriteStudio;

namespace Lorderix.LoginBonusAnimations
{
	/// <summary>
	/// Plays "scene4" once.
	/// </summary>
	public class Scene4 : Scene
	{
		public override string MotionName 
		{
			get 
			{
				return "scene4";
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
