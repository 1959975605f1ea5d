/*
 * Plays background music through one child BGMController, and sound effects and voices through a
 * pool of ten child AudioSourceController objects created in Awake. A sound's volume is the static
 * master level times the per-layer level, 1 × 0.5 by default. A new voice stops any voice already
 * playing, and when every pooled source is busy the one with the earliest PlayedTime is stopped
 * and reused. BGMController reads GetCurrentVolume and IsPlaying(Voice) each frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lorderix
{
    [RequireComponent(typeof(AudioListener))]
    public class AudioPlayService : GameKit.Service<AudioPlayService>
    {
        public enum AudioLayerType
        {
            BGM,
            SE,
            Voice,
        }

        [SerializeField] BGMController _BGMController;

        /// <summary>
        /// Per-layer levels set through ChangeVolume. SE and voice sources read them only when Play
        /// starts, so a change reaches running effects on their next play, while BGMController
        /// reapplies the BGM level every frame.
        /// </summary>
        Dictionary<AudioLayerType, float> _layerVolumeMap = new Dictionary<AudioLayerType, float> 
        {
            { AudioLayerType.BGM, 0.5f},
            { AudioLayerType.SE, 0.5f},
            { AudioLayerType.Voice, 0.5f},
        };

        public static readonly Dictionary<AudioLayerType, float> MasterVolumeMap = new Dictionary<AudioLayerType, float> 
        {
            { AudioLayerType.BGM, 1f},
            { AudioLayerType.SE, 1f},
            { AudioLayerType.Voice, 1f},
        };

        [SerializeField] List<AudioSourceController> _audioObjects = new List<AudioSourceController>();

        void Awake()
        {
            _BGMController = new GameObject("BGM", typeof(BGMController)).GetComponent<BGMController>();
            _BGMController.transform.SetParent(transform);

            for (int i = 0; i < 10; i++)
            {
                AudioSourceController audioSource = new GameObject("SE", typeof(AudioSourceController)).GetComponent<AudioSourceController>();
                _audioObjects.Add(audioSource);
                audioSource.transform.SetParent (transform);
            }
        }

        public float GetCurrentVolume(AudioLayerType layerType){
            return MasterVolumeMap[layerType] * _layerVolumeMap[layerType];
        }

        public void ChangeVolume(AudioLayerType layerType, float volume)
        {
            // Clamped, so 1.4 is stored as 1 and -0.2 as 0.
            _layerVolumeMap[layerType] = Mathf.Clamp01 (volume);
        }

        public void PlayBGM(GameKit.Asset asset)
        {
            _BGMController.Play(asset);
        }

        public GameKit.Asset CurrentBGM
        {
            get
            {
                return _BGMController.LastRequestedBGM;
            }
        }

        public void PlayVoice(AudioClip audioClip, float volume = 0.5f, float delay = 0f)
        {
            // Stopping first keeps PlayVoice to one playing voice and frees its source for reuse.
            Stop (AudioLayerType.Voice);

            AudioSourceController audioObject = GetFreeAudioSource();
            if (audioObject != null)
            {
                audioObject.Play(audioClip, AudioLayerType.Voice,  volume, delay);
            }
        }

        public void PlaySE(AudioClip audioClip, float volume = 0.5f, float delay = 0f)
        {
            AudioSourceController audioObject = GetFreeAudioSource();
            if (audioObject != null)
            {
                audioObject.Play(audioClip, AudioLayerType.SE, volume, delay);
            }
        }

        public void StopAll()
        {
            foreach (AudioSourceController audioObject in _audioObjects)
            {
                audioObject.Stop();
            }

            // Passing null to BGMController.Play clears the request and fades out the current
            // track.
            _BGMController.Play (null);
        }

        public void Stop(AudioLayerType audioLayer)
        {
            if (audioLayer == AudioLayerType.BGM)
            {
                _BGMController.Play (null);
                return;
            }

            foreach (AudioSourceController audioObject in _audioObjects)
            {
                if (audioObject.LayerType == audioLayer)
                {
                    audioObject.Stop();
                }
            }
        }

        public bool IsPlaying(AudioLayerType layer)
        {
            if (layer == AudioLayerType.BGM)
            {
                return _BGMController.IsPlaying;
            }

            return _audioObjects.Any(a => a.IsPlaying && a.LayerType == layer);
        }

        public bool TryGetCurrentVoiceOutputVolume(out float volume, float seconds)
        {
            // Reads the output of the first playing voice source, or reports false with 0 when
            // none is playing.
            AudioSourceController audioObject = _audioObjects.Find(a => a.IsPlaying && a.LayerType == AudioLayerType.Voice);
            if (audioObject == null)
            {
                volume = 0f;
                return false;
            }
            else
            {
                volume = audioObject.GetCurrentOutputVolume(seconds);
                return true;
            }
        }

        /// <summary>
        /// When all ten sources are busy, the oldest by PlayedTime is stopped so the Find below
        /// returns it; a delayed sound counts from its scheduled start.
        /// </summary>
        AudioSourceController GetFreeAudioSource()
        {
            if (_audioObjects.All(a => a.IsPlaying))
            {
                _audioObjects.OrderBy(a => a.PlayedTime).First().Stop();
            }

            return _audioObjects.Find(a => !a.IsPlaying);
        }
    }
}
