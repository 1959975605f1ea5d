using Lorderix.SpriteStudio;
using UnityEngine;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.StoryOpeningAnimations
{
    /// <summary>
    /// The opening of the story type's variant ("scene1_main", "scene1_mini", "scene1_sub"). The
    /// title texts appear when the motion stops, and a tap moves on.
    /// </summary>
    public class Scene1 : Lorderix.SpriteStudio.Scene
    {
        private readonly string _motionName;
        private readonly CanvasGroup _texts;

        public Scene1(string typeName, CanvasGroup texts)
        {
            _motionName = "scene1_" + typeName;
            _texts = texts;
        }

        public override string MotionName
        {
            get { return _motionName; }
        }

        public override WaitType WaitType
        {
            get { return WaitType.TapWithStopping; }
        }

        public override void OnWillPlay(Controller animation)
        {
            _texts.alpha = 0f;
        }

        public override void OnStopped(Controller animation)
        {
            _texts.alpha = 1f;
        }
    }
}
