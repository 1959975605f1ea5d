/*
 * Relays an animation finish call to the nearest AnimationStarter in this hierarchy, doing nothing
 * when none exists.
 */
using UnityEngine;

namespace Lorderix.Animation
{
    public class AnimationFinisher : MonoBehaviour
    {
        public void Finish()
        {
            AnimationStarter s = GetComponentInParent<AnimationStarter>();

            if (s)
            {
                s.Finish();
            }
        }
    }
}
