/*
 * Calls a callback once each time a chosen motion reaches a chosen frame. Create resolves the
 * motion name to an index and adds the component to the controller's object. LateUpdate compares
 * the root's current animation and frame against the stored ones and arms itself again whenever
 * another animation is playing.
 */
using System;

using UnityEngine;

namespace Lorderix.SpriteStudio
{
    /// <summary>
    /// Ensures a Controller sits on the same object, which Create's controller argument is expected
    /// to be.
    /// </summary>
    [RequireComponent(typeof(Controller))]
    public class FrameEvent : MonoBehaviour
    {
        Controller _controller;
        int _animationIndex;
        int _frameId;
        bool _invoked;
        Action _callback;

        private void LateUpdate()
        {
            // 対象のモーションチェック
            if ( _controller.Root.IndexAnimation == _animationIndex )
            {
                // 指定したフレームになったか？
                if ( _invoked == false && _controller.Root.FrameNoNow >= _frameId )
                {
                    // Set before the callback runs, so the callback fires once per play of the
                    // motion.
                    _invoked = true;
                    _callback();
                }
            }
            else
            {
                _invoked = false; // 対象モーションを変えた時に、このクラスを再利用してる可能性があるのでリセット
            }
        }

        /// <summary>
        /// An unknown motion name adds no component, so the callback is never called. The check is
        /// &gt;=, so the event still fires if playback jumps past frameId.
        /// </summary>
        public static void Create( Controller controller, string motionName, int frameId, Action callback )
        {
            int index = controller.Root.IndexGetAnimation( motionName );
            if ( index >= 0 )
            {
                FrameEvent evt = controller.gameObject.AddComponent<FrameEvent>();
                evt._controller = controller;
                evt._animationIndex = index;
                evt._frameId = frameId;
                evt._callback = callback;
            }
        }
    }
}
