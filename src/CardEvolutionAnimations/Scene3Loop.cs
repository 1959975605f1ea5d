/*
 * Describes the scene that plays the "scene3_loop" motion and, unlike the other evolution scenes,
 * waits for a tap rather than a set time.
 */
using System;
using GameKit;
using Lorderix.SpriteStudio;
using UnityEngine;

namespace Lorderix.CardEvolutionAnimations
{
    public class Scene3Loop : Scene
    {
        public Scene3Loop()
        {
        }

        public override String MotionName
        {
            get { return "scene3_loop"; }
        }

        public override WaitType WaitType
        {
            get { return WaitType.Tap; }
        }
    }
}
