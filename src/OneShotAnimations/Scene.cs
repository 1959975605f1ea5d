using Lorderix.SpriteStudio;

namespace Lorderix.OneShotAnimations
{
    /// <summary>
    /// Plays the given motion once; a tap skips it.
    /// </summary>
    public class Scene : Lorderix.SpriteStudio.Scene
    {
        private readonly string _motionName;

        public Scene(string motionName)
        {
            _motionName = motionName;
        }

        public override string MotionName
        {
            get { return _motionName; }
        }

        public override WaitType WaitType
        {
            get { return WaitType.Time; }
        }
    }
}
