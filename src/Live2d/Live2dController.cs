/*
 * Owns one LAppModel built on its GameObject and forwards hit testing, eye tracking, motions,
 * expressions and parameter changes to it. LoadAsync must run first: Update and OnRenderObject
 * wait until the model reports initialized, but the forwarding members dereference Model directly.
 * Update advances the model each frame and drives lip movement through a small state machine in
 * _mouthMode, changing vowels at most once per VowelInterval. OnRenderObject draws only in render
 * mode 0 and only for cameras whose culling mask includes this object's layer. OnDestroy stops
 * pending load tasks and releases the model.
 */
using GameKit;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorderix.Live2d
{
    [RequireComponent(typeof(MeshFilter))]
    public class Live2dController : MonoBehaviour
    {
        /// <summary>
        /// Idle leaves the mouth alone; Finising sets the closed vowel N on the next free tick and
        /// returns to Idle; SyncVoice picks vowels from the current voice output volume; Random
        /// picks a new vowel on every free tick.
        /// </summary>
        public enum MouthMode
        {
            Idle,
            Finising,
            SyncVoice,
            Random,
        }
        /// <summary>
        /// Seconds between vowel changes, also the window passed when sampling voice volume.
        /// </summary>
        private const float VowelInterval = 0.09f;
        private MouthMode _mouthMode = MouthMode.Idle;
        /// <summary>
        /// While this timer is active, Update leaves the current vowel unchanged.
        /// </summary>
        private RealTimer _voewlTimer = new RealTimer();


        private GameKit.AsyncTask _loadTask = null;
        private GameKit.AsyncTask _playMotionTask = null;
        private GameKit.AsyncTask _loadExpressionTask = null;

        private LAppModel Model { get; set; }

        public bool IsVisible { get; set; }

        public string AssetCode { get; private set; }

        /// <summary>
        /// IsVisible is set at once, before loading completes; drawing still waits for
        /// isInitialized.
        /// </summary>
        public void LoadAsync(Live2dAsset asset, System.Action completion)
        {
            AssetCode = asset.AssetCode;
            Model = new LAppModel(gameObject);
            _loadTask = Model.LoadAsync(asset, completion);
            IsVisible = true;
        }

        public bool IsInitialized
        {
            get
            {
                if (Model == null)
                {
                    return false;
                }
                if (Model.isInitialized() == false)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Pending tasks are stopped before the model is released; Resources.UnloadUnusedAssets
        /// then frees assets nothing references any more.
        /// </summary>
        private void OnDestroy()
        {
            if (_loadTask != null)
            {
                _loadTask.Stop();
                _loadTask = null;
            }
            if (_loadExpressionTask != null)
            {
                _loadExpressionTask.Stop();
                _loadExpressionTask = null;
            }
            if (_playMotionTask != null)
            {
                _playMotionTask.Stop();
                _playMotionTask = null;
            }
            if (Model != null)
            {
                Model.Release();
                Resources.UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// Runs once per rendering camera; the layer test skips cameras whose culling mask excludes
        /// this object's layer.
        /// </summary>
        private void OnRenderObject()
        {
            if ((Camera.current.cullingMask & (1 << gameObject.layer)) == 0)
            {
                return;
            }
            if (IsVisible == false)
            {
                return;
            }
            if (Model == null)
            {
                return;
            }
            if (Model.isInitialized() == false)
            {
                return;
            }

            // Only render mode 0 draws here; any other mode draws nothing in this callback.
            if (Model.GetLive2DModelUnity().getRenderMode() == 0)
            {
                Model.Draw();
            }
            else
            {
                //depth
            }
        }

        public void SyncVoice()
        {
            _mouthMode = MouthMode.SyncVoice;
        }

        public void PlayRandomMouth()
        {
            _mouthMode = MouthMode.Random;
        }

        public void StopRandomMouth()
        {
            // Switches to Finising from any mode, SyncVoice included, so the mouth closes once the
            // vowel timer is free.
            _mouthMode = MouthMode.Finising;
        }

        public string FindHitArea(Vector2 screenPos)
        {
            return Model.FindHitAreaName(screenPos);
        }

        public List<string> FindHitAreas(Vector2 screenPos)
        {
            return Model.FindHitAreaNames(screenPos);
        }

        public bool HasHitArea(string name)
        {
            return Model.HasHitArea(name);
        }

        public string[] GetHitAreaNames()
        {
            return Model.GetHitAreaNames();
        }

        public Dictionary<string, Rect> GetHitAreaIdRectMap()
        {
            return Model.GetHitAreas();
        }

        /// <summary>
        /// The screen point goes through the model's canvas conversion, so setDrag receives
        /// coordinates where the plane corners are ±1.
        /// </summary>
        public void SetEyeTarget(Vector2 screenPos)
        {
            var canvasPos = Model.ConvertScreenToCanvasPosition(screenPos);
            Model.setDrag(canvasPos.x, canvasPos.y);
        }

        public GameKit.AsyncTask LoadMotionAsync(string motionName)
        {
            if (motionName == null)
            {
                return null;
            }
            return Model.LoadMotionAdditiveAsync(motionName, null);
        }

        /// <summary>
        /// 指定したモーションを再生する
        /// </summary>
        /// <param name="motionName"></param>
        public void StartMotionAsync(string motionName, MotionPriority priority = MotionPriority.Normal, System.Action completion = null)
        {
            // Any pending motion load is stopped before a new request is made.
            if (_playMotionTask != null)
            {
                _playMotionTask.Stop();
                _playMotionTask = null;
            }

            if (motionName == null)
            {
                if (completion != null)
                {
                    // With no motion name the completion is still delivered, through an action
                    // chain with Wait(0) rather than a direct call.
                    GameKit.ActionChainManager.Create()
                        .Wait(0)
                        .Add(completion)
                        .Execute();
                }
                return;
            }

            // The motion starts only inside the load callback, once its data is available.
            _playMotionTask = Model.LoadMotionAdditiveAsync(motionName, () =>
            {
                Model.StartMotion(motionName, priority);
                _playMotionTask = null;
                if (completion != null)
                {
                    completion();
                }
            });
        }

        public bool MotionFinished
        {
            get
            {
                return Model.MotionFinished;
            }
        }

        public void SetExpressionAsync(string name, System.Action completion = null)
        {
            // Any pending expression load is stopped; the expression is applied only after its own
            // load finishes.
            if (_loadExpressionTask != null)
            {
                _loadExpressionTask.Stop();
            }
            _loadExpressionTask = Model.LoadExpressionAdditiveAsync(name, () =>
                    {
                        Model.SetExpression(name);
                        _loadExpressionTask = null;
                        if (completion != null)
                        {
                            completion();
                        }
                    }
                );
        }

        public void SetParameterValue(string id, float value)
        {
            Model.SetParameterValue(id, value);
        }

        public void RemoveParameterValue(string id)
        {
            Model.RemoveParameterValue(id);
        }

        private void Update()
        {
            if (IsVisible == false)
            {
                return;
            }

            if (Model == null)
            {
                return;
            }
            if (Model.isInitialized() == false)
            {
                return;
            }

            // Render mode 1 returns right after the model update, skipping mouth animation.
            Model.Update();
            if (Model.GetLive2DModelUnity().getRenderMode() == 1)
            {
                return;
            }

            //口パク
            if (_mouthMode != MouthMode.Idle)
            {
                // Vowel changes happen only when the timer has run out, giving at most one change
                // per VowelInterval.
                if (_voewlTimer.IsActive() == false)
                {
                    if (_mouthMode == MouthMode.Finising)
                    {
                        // No timer is enabled here, so Idle takes effect on this same tick.
                        Model.SetVowel(VowelType.N);
                        _mouthMode = MouthMode.Idle;
                    }
                    else
                    {
                        if (_mouthMode == MouthMode.SyncVoice)
                        {
                            var service = GameKit.Service<AudioPlayService>.SharedInstance;
                            float outputVolume;
                            if (service.TryGetCurrentVoiceOutputVolume(out outputVolume, VowelInterval) == false)
                            {
                                // When no voice volume can be read, the mode turns Finising and
                                // the mouth closes on a following frame.
                                _mouthMode = MouthMode.Finising;
                            }
                            else
                            {
                                // Above the 0.001 threshold a vowel other than the current one is
                                // picked, since the current vowel is removed from the candidate
                                // list; otherwise the mouth shows N for the next interval.
                                if (outputVolume > 0.001f)
                                {
                                    _voewlTimer.Enable(VowelInterval);
                                    var vowels = VowelExtention.GetAll();
                                    vowels.Remove(Model.CurrentVowel);
                                    Model.SetVowel(vowels[UnityEngine.Random.Range(0, vowels.Count)]);
                                }
                                else
                                {
                                    _voewlTimer.Enable(VowelInterval);
                                    Model.SetVowel(VowelType.N);
                                }
                            }
                        }
                        else
                        {
                            // Random mode picks a different vowel the same way, without any volume
                            // check.
                            _voewlTimer.Enable(VowelInterval);
                            var vowels = VowelExtention.GetAll();
                            vowels.Remove(Model.CurrentVowel);
                            Model.SetVowel(vowels[UnityEngine.Random.Range(0, vowels.Count)]);
                        }
                    }
                }
            }
        }
    }
}
