// Stand-in of UnityEngine.AudioClip, AudioSource and AudioListener (engine stand-in): no sound; play state follows real time.
using System;

namespace UnityEngine
{
    public enum AudioType
    {
        MPEG = 13,
        WAV = 20
    }

    public enum AudioDataLoadState
    {
        Loaded = 2
    }

    public class AudioClip : Object
    {
        // A blank placeholder of one second.
        private AudioClip()
        {
        }

        public float length { get; private set; } = 1f;
        public int frequency { get; private set; } = 44100;
        public bool preloadAudioData { get { return true; } }
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;

        public bool LoadAudioData()
        {
            loadState = AudioDataLoadState.Loaded;
            return true;
        }

        // The length comes from a WAV header (byte rate and data size); other data keeps one second.
        internal static AudioClip FromBytes(byte[] d)
        {
            var clip = new AudioClip();
            if (d != null && d.Length >= 44 && d[0] == 'R' && d[1] == 'I' && d[2] == 'F' && d[3] == 'F')
            {
                int sampleRate = BitConverter.ToInt32(d, 24);
                int byteRate = BitConverter.ToInt32(d, 28);
                int i = 12;
                while (i + 8 <= d.Length && byteRate > 0)
                {
                    int size = BitConverter.ToInt32(d, i + 4);
                    if (d[i] == 'd' && d[i + 1] == 'a' && d[i + 2] == 't' && d[i + 3] == 'a')
                    {
                        clip.length = (float)size / byteRate;
                        clip.frequency = sampleRate;
                        break;
                    }
                    i += 8 + size;
                }
            }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        private float _startedAt = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }

        // True from Play until Stop, or until the clip's length has passed (a looping source plays on).
        public bool isPlaying
        {
            get
            {
                if (_startedAt < 0f || clip == null)
                {
                    return false;
                }
                return loop || Time.realtimeSinceStartup < _startedAt + clip.length;
            }
        }

        public void Play()
        {
            _startedAt = Time.realtimeSinceStartup;
        }

        public void PlayDelayed(float delay)
        {
            _startedAt = Time.realtimeSinceStartup + delay;
        }

        public void Stop()
        {
            _startedAt = -1f;
        }

        // No sound is produced, so the output is silence.
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
        }
    }

    public class AudioListener : Behaviour
    {
    }
}
