/*
 * Plays one looping music track at a time, switching by fading the old one out over one real-time
 * second and starting the new clip once its audio data has loaded. Play records the request and
 * starts an asynchronous clip load; Update does the actual switch and, every frame, sets the
 * volume to fade level times voice duck level times the BGM layer volume. While any voice plays,
 * the duck level eases to 0.2 over 0.25 s, and back to 1 over 1 s afterwards.
 */
using System.Collections;
using UnityEngine;
using GameKit;

namespace Lorderix
{
    [RequireComponent(typeof(AudioSource))]
    public class BGMController : MonoBehaviour
    {
        AudioSource _audioSource;

        GameKit.Asset _lastRequestedBGM;
        AudioClip _lastRequestedBGMClip;
        Coroutine _fadeOutBGMCoroutine;
        GameKit.AsyncTask _assetLoadTask;
        float _fadeOutVolume = 1f;

        TimeEasingValue _voiceSyncVolume = new TimeEasingValue(TimeEasingValue.TimeType.RealTime);

        AudioSource AudioSource { get { return _audioSource ?? (_audioSource = GetComponent<AudioSource>()); } }
        public GameKit.Asset LastRequestedBGM
        {
            get { return _lastRequestedBGM; }
        }

        void Start()
        {
            _voiceSyncVolume.JumpTo(1f);
        }

        public void Play(GameKit.Asset asset)
        {
            // Re-requesting the current track does nothing, so the same music keeps playing
            // without a restart.
            if (_lastRequestedBGM == asset)
            {
                return;
            }

            _lastRequestedBGM = asset;
            // Dropping a clip loaded for an earlier request keeps Update from starting it.
            _lastRequestedBGMClip = null;
            if (_lastRequestedBGM != null)
            {
                if (_assetLoadTask != null) {
                    _assetLoadTask.Stop();
                }
                _assetLoadTask = _lastRequestedBGM.GetMainAssetAsync<AudioClip>((AudioClip clip) =>
                    {
                        _assetLoadTask = null;
                        // A load that finishes after another Play call is ignored.
                        if (_lastRequestedBGM == asset)
                        {
                            // Clips that don't preload get their data loaded here; Update waits
                            // for loadState Loaded before switching.
                            if (!clip.preloadAudioData)
                            {
                                clip.LoadAudioData();
                            }
                            _lastRequestedBGMClip = clip;
                        }
                    });
            }

            // A fade already running will stop the old track, and Update starts the newest loaded
            // clip once the fade handle is cleared.
            if (_fadeOutBGMCoroutine != null)
            {
                return;
            }

            if (AudioSource.isPlaying)
            {
                _fadeOutBGMCoroutine = StartCoroutine(FadeOutCoroutine(1f));
            }
        }

        void Update()
        {
            // Switches only when no fade is running, so a new clip never cuts into the old track's
            // fade.
            if (_lastRequestedBGMClip != null && _lastRequestedBGMClip.loadState == AudioDataLoadState.Loaded && _fadeOutBGMCoroutine == null)
            {
                AudioSource.Stop();
                AudioSource.clip = _lastRequestedBGMClip;
                AudioSource.loop = true;
                AudioSource.volume = GameKit.Service<AudioPlayService>.SharedInstance.GetCurrentVolume(AudioPlayService.AudioLayerType.BGM);
                AudioSource.spatialBlend = 0f;
                AudioSource.Play();
                _lastRequestedBGMClip = null;
            }

            if (GameKit.Service<AudioPlayService>.SharedInstance.IsPlaying(AudioPlayService.AudioLayerType.Voice))
            {
                // Easing restarts only when the target changes, not every frame.
                if (_voiceSyncVolume.ToValue != 0.2f)
                {
                    _voiceSyncVolume.EaseTo(0.2f, 0.25f);
                }
            }
            else
            {
                if (_voiceSyncVolume.ToValue != 1f)
                {
                    _voiceSyncVolume.EaseTo(1f, 1f);
                }
            }

            // With layer volume 0.5, a voice playing (duck 0.2) and no fade, this gives 0.1.
            AudioSource.volume = _fadeOutVolume * _voiceSyncVolume.Value * GameKit.Service<AudioPlayService>.SharedInstance.GetCurrentVolume(AudioPlayService.AudioLayerType.BGM);
        }

        IEnumerator FadeOutCoroutine(float duration)
        {
            // Real time keeps the fade length independent of Time.timeScale.
            float beganTime = Time.realtimeSinceStartup;
            while (true)
            {
                float elapsedTime = Time.realtimeSinceStartup - beganTime;
                float t = Mathf.Clamp01 (elapsedTime / duration);
                _fadeOutVolume = Mathf.Lerp(1f, 0f, t);

                if (t >= 1f)
                {
                    break;
                }
                yield return null;
            }

            AudioSource.Stop();
            _fadeOutBGMCoroutine = null;
            // Resetting to 1 lets the next clip play at full level once Update starts it.
            _fadeOutVolume = 1f;
        }

        public bool IsPlaying
        {
            get
            {
                return AudioSource.isPlaying;
            }
        }
    }
}
