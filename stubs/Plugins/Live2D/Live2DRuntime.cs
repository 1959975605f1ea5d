// Stand-in for the Live2D (Cubism 2) runtime, namespace live2d: models, motions and the clock. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace live2d
{
    public static class UtSystem
    {
        static readonly Stopwatch _clock = Stopwatch.StartNew();

        /// <summary>Monotonic milliseconds since the process first asked.</summary>
        public static long getUserTimeMSec()
        {
            return _clock.ElapsedMilliseconds;
        }
    }

    /// <summary>A model's parameter store.</summary>
    public abstract class ALive2DModel
    {
        readonly Dictionary<string, float> _params = new Dictionary<string, float>();

        public float getParamFloat(string id)
        {
            float v;
            return _params.TryGetValue(id, out v) ? v : 0f;
        }

        /// <summary>Blends toward value by weight (1 sets it).</summary>
        public void setParamFloat(string id, float value, float weight = 1f)
        {
            _params[id] = getParamFloat(id) * (1f - weight) + value * weight;
        }

        public void update()
        {
        }

        public void draw()
        {
        }
    }

    public class Live2DModelUnity : ALive2DModel
    {
        readonly Dictionary<int, Texture2D> _textures = new Dictionary<int, Texture2D>();

        public static Live2DModelUnity loadModel(byte[] buf)
        {
            return new Live2DModelUnity();
        }

        public void setTexture(int no, Texture2D texture)
        {
            _textures[no] = texture;
        }

        public void setMatrix(Matrix4x4 matrix)
        {
        }

        /// <summary>0: drawn by the model itself (no Unity renderer).</summary>
        public int getRenderMode()
        {
            return 0;
        }
    }

    /// <summary>A motion; its length in milliseconds, or -1 for one that never ends.</summary>
    public abstract class AMotion
    {
        public virtual int getDurationMSec()
        {
            return -1;
        }
    }

    /// <summary>A .mtn motion: "$fps=N" and "PARAM=v0,v1,..." lines; its length is frames / fps.</summary>
    public class Live2DMotion : AMotion
    {
        int _durationMSec;

        public static Live2DMotion loadMotion(byte[] buf)
        {
            var motion = new Live2DMotion();
            float fps = 30f;
            int frames = 0;
            foreach (string raw in Encoding.UTF8.GetString(buf ?? new byte[0]).Split('\n'))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.Length == 0 || line[0] == '#' || eq < 0)
                {
                    continue;
                }
                if (line.StartsWith("$fps"))
                {
                    float.TryParse(line.Substring(eq + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out fps);
                }
                else if (line[0] != '$')
                {
                    frames = Math.Max(frames, line.Substring(eq + 1).Split(',').Length);
                }
            }
            motion._durationMSec = fps > 0f ? (int)(frames * 1000f / fps) : 0;
            return motion;
        }

        public override int getDurationMSec()
        {
            return _durationMSec;
        }
    }
}
