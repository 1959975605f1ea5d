namespace Lorderix.LoginBonusAnimations
{
	/// <summary>
	/// Scene1Loop on the "scene3_loop" motion.
	/// </summary>
	public class Scene3Loop : Scene1Loop
	{
		public Scene3Loop(HyphenationJpn text, string message) : base(text, message)
		{
		}

		public override string MotionName 
		{
			get 
			{
				return "scene3_loop";
			}
		}
	}
}
