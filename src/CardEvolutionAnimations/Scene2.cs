/*
 * Describes the second card evolution scene, which plays the "scene2" motion and moves on after a
 * set time rather than on a tap.
 */
using GameKit;
using System;
using Lorderix.SpriteStudio;
using UnityEngine;

namespace Lorderix.CardEvolutionAnimations
{
    public class Scene2 : Scene
    {
        public Scene2()
        {
        }

        public override String MotionName
        {
            get { return "scene2"; }
        }

        public override WaitType WaitType
        {
            get { return WaitType.Time; }
        }
    }
}
