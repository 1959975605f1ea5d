/*
 * Wraps one pooled AudioSource for AudioPlayService. Play sets the clip, 2D non-looping playback,
 * the volume and the layer, and records when playback starts so the pool can evict the oldest;
 * Stop clears the clip.
 */
using System.Linq;
using UnityEngine;

namespace Lorderix
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioSourceController : MonoBehaviour
    {
        AudioSource _audioSource;

        /// <summary>
        /// Cached on first use, so GetComponent runs once per object.
        /// </summary>
        AudioSource AudioSource { get { return _audioSource ?? (_audioSource = GetComponent<AudioSource>()); } }
        public AudioPlayService.AudioLayerType LayerType { get; private set; }
        public float PlayedTime { get; private set; }

        public void Play(AudioClip audioClip, AudioPlayService.AudioLayerType layer, float volume, float delay)
        {
            LayerType = layer;

            AudioSource.clip = audioClip;
            AudioSource.loop = false;
            // Volume is fixed here: requested 0.5 times layer level 0.5 gives 0.25, and later
            // ChangeVolume calls do not touch it.
            AudioSource.volume = volume * GameKit.Service<AudioPlayService>.SharedInstance.GetCurrentVolume(layer);
            AudioSource.spatialBlend = 0f;
            if (delay > 0f)
            {
                AudioSource.PlayDelayed(delay);
                // Counting the delay means a sound started at time 10 with delay 2 records 12 and
                // ranks newer than one started plainly at 11.
                PlayedTime = Time.time + delay;
            }
            else
            {
                AudioSource.Play();
                PlayedTime = Time.time;
            }
        }

        public void Stop()
        {
            AudioSource.Stop();
            AudioSource.clip = null;
        }

        public bool IsPlaying
        {
            get
            {
                return AudioSource.isPlaying;
            }
        }

        /// <summary>
        /// Averages the absolute output samples over the given window, rounded to the closest power
        /// of two. For example, 0.1 s of a 44100 Hz clip reads 4096 samples. It throws if clip is null.
        /// </summary>
        public float GetCurrentOutputVolume(float seconds)
        {
            int sampleCount = Mathf.ClosestPowerOfTwo((int)(seconds * AudioSource.clip.frequency));
            float[] samples = new float[sampleCount];
            AudioSource.GetOutputData(samples, 0);
            return samples.Select(a => Mathf.Abs(a)).Average();
        }
    }
}
