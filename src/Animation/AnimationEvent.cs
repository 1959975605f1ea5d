/*
 * Forwards a named animation event to the nearest AnimationStarter on this object or its parents.
 */
using UnityEngine;

namespace Lorderix.Animation
{
    public class AnimationEvent : MonoBehaviour
    {
        public void InvokeEvent(string eventName)
        {
            AnimationStarter s = GetComponentInParent<AnimationStarter>();
            s.InvokeEvent(eventName);
        }
    }
}
