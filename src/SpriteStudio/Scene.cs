/*
 * Base class for the scenes AnimationPlayer plays. Subclasses must give a wait type and motion
 * name, and may override the three hooks and the frame range.
 */
using UnityEngine;

namespace Lorderix.SpriteStudio
{
    public abstract class Scene
    {
        public abstract WaitType WaitType { get; }
        public abstract string MotionName { get; }
        public virtual void OnWillPlay( Controller animation ) { }
        public virtual void OnStopped( Controller animation ) { }
        public virtual void OnFinished( Controller animation ) { }
        /// <summary>
        /// int.MinValue and int.MaxValue are the defaults when a subclass sets no range.
        /// </summary>
        public virtual int StartFrame { get { return int.MinValue; } }
        public virtual int EndFrame { get { return int.MaxValue; } }

        /// <summary>
        /// Only UnskippableTime scenes ignore clicks; every other wait type can be ended by Click.
        /// </summary>
        public bool Skippable { get { return WaitType != SpriteStudio.WaitType.UnskippableTime; } }
    }
}
