namespace Lorderix.LoginBonusAnimations
{
	/// <summary>
	/// Scene1Loop on the "scene2_loop" motion.
	/// </summary>
	public class Scene2Loop : Scene1Loop
	{
		public Scene2Loop(HyphenationJpn text, string message) : base(text, message)
		{
		}

		public override string MotionName 
		{
			get 
			{
				return "scene2_loop";
			}
		}
	}
}
