/*
 * Plays queued Scene objects one after another on a Controller's SpriteStudio root, as a
 * coroutine. For each scene it calls OnWillPlay, looks up the motion, picks a loop count from the
 * wait type and starts playback. It then polls each frame for a click or the end of playback.
 * OnStopped runs exactly once per played scene and OnFinished after it. Click can be called from
 * outside at any time; it sets a flag that the loop consumes. completion runs after the queue
 * empties or a motion is not found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Lorderix.SpriteStudio
{
    public class AnimationPlayer
    {
        /// <summary>
        /// Stays set until a scene's polling loop reads it, so a click made between scenes applies
        /// to the next scene.
        /// </summary>
        protected bool _clicked = false;
        protected Queue<Scene> _scenes = new Queue<Scene>();

        public AnimationPlayer()
        {
        }

        public void EnqueueScene( Scene scene )
        {
            _scenes.Enqueue( scene );
        }

        public void Click()
        {
            _clicked = true;
        }

        public IEnumerator PlayCoroutine( Controller controller, Action completion = null )
        {
            var animation = controller.Root;

            while ( 0 < _scenes.Count )
            {
                var scene = _scenes.Dequeue();
                scene.OnWillPlay( controller );

                var animationIndex  = animation.IndexGetAnimation( scene.MotionName );
                // A missing motion ends the whole loop: later scenes are neither played nor
                // removed from the queue, and completion still runs.
                if ( animationIndex < 0 )
                {
                    break;
                }

                var nextAnimationData   = animation.DataAnimation.DataGetAnimation( animationIndex );
                var frameCount          = nextAnimationData.CountFrame;
                // Difference between the requested end frame and the clip length. For example, the
                // default EndFrame of int.MaxValue with a 60-frame clip gives int.MaxValue - 60.
                var endFrameOffset      = scene.EndFrame - frameCount;
                var loopCount           = 0;
                // Only Tap gets 0 here; every other wait type plays with a loop count of 1.
                switch ( scene.WaitType )
                {
                    case WaitType.Time:
                        loopCount   = 1;
                        break;

                    case WaitType.Tap:
                        loopCount   = 0;
                        break;

                    case WaitType.TapWithStopping:
                        loopCount   = 1;
                        break;

                    case WaitType.UnskippableTime:
                        loopCount   = 1;
                        break;
                }

                animation.AnimationPlay( animationIndex, loopCount, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, scene.StartFrame, string.Empty, endFrameOffset );

                var doneStopped = false;
                while ( true )
                {
                    // スキップ可能なら終了
                    if ( _clicked )
                    {
                        // The click is used up even when the scene cannot be skipped, so clicks
                        // during an UnskippableTime scene are dropped.
                        _clicked = false;
                        if ( scene.Skippable )
                        {
                            break;
                        }
                    }

                    // 再生完了
                    if ( animation.AnimationCheckPlay() == false )
                    {
                        // 一度だけ stopped
                        if ( doneStopped == false )
                        {
                            doneStopped = true;
                            scene.OnStopped( controller );
                        }

                        // TapWithStopping では再生完了でも先に進まない
                        if ( scene.WaitType != WaitType.TapWithStopping )
                        {
                            // TapWithStopping stays here after playback ends, until a click,
                            // because Skippable is true for every type except UnskippableTime.
                            break;
                        }
                    }

                    // 次のフレームに処理
                    yield return null;
                }

                // A scene left early by a click has not had OnStopped yet, so it is called here to
                // keep the once-per-scene rule.
                if ( doneStopped == false )
                {
                    doneStopped = true;
                    scene.OnStopped( controller );
                }

                scene.OnFinished( controller );
            }

            if ( completion != null )
            {
                completion();
            }
        }
    }
}
