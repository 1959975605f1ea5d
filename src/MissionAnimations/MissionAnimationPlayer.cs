using System.Linq;
using Lorderix.SpriteStudio;

namespace Lorderix.MissionAnimations
{
    /// <summary>
    /// Plays the scenes that Builder queued for one layer of the mission animation.
    /// </summary>
    public class MissionAnimationPlayer : AnimationPlayer
    {
        /// <summary>
        /// Skips to the result: the queued scenes before it are dropped (attacks still hand their
        /// damage on), and the scene playing now is ended.
        /// </summary>
        public void OnClickedSkipButton()
        {
            var remaining = _scenes.ToList();
            _scenes.Clear();
            foreach (var scene in remaining)
            {
                if (scene is ResultScene)
                {
                    _scenes.Enqueue(scene);
                    continue;
                }
                var attack = scene as AttackScene;
                if (attack != null)
                {
                    attack.Skip();
                }
            }
            Click();
        }
    }
}
