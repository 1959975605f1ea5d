using Lorderix.SpriteStudio;
using UnityEngine;
using Controller = Lorderix.SpriteStudio.Controller;

namespace Lorderix.StoryOpeningAnimations
{
    /// <summary>
    /// The closing of the story type's variant ("scene2_main", "scene2_mini", "scene2_sub"); the
    /// title texts are hidden as it starts.
    /// </summary>
    public class Scene2 : Lorderix.SpriteStudio.Scene
    {
        private readonly string _motionName;
        private readonly CanvasGroup _texts;

        public Scene2(string typeName, CanvasGroup texts)
        {
            _motionName = "scene2_" + typeName;
            _texts = texts;
        }

        public override string MotionName
        {
            get { return _motionName; }
        }

        public override WaitType WaitType
        {
            get { return WaitType.Time; }
        }

        public override void OnWillPlay(Controller animation)
        {
            _texts.alpha = 0f;
        }
    }
}
