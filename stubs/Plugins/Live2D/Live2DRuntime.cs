// Stand-in for the Live2D (Cubism 2) runtime, namespace live2d: models, motions and the clock. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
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
        readonly List<string> _drawDataIds = new List<string>();
        readonly List<float[]> _drawDataPoints = new List<float[]>();
        float _canvasWidth;
        float _canvasHeight;

        /// <summary>
        /// The stand-in moc is UTF-8 JSON: {"canvas_width": w, "canvas_height": h, "drawables": {"ID": [x0, y0, x1, y1, ...]}},
        /// the points in canvas units (x right, y down). Any other bytes give a model with no canvas and no drawables.
        /// </summary>
        public static Live2DModelUnity loadModel(byte[] buf)
        {
            var model = new Live2DModelUnity();
            try
            {
                using (var document = JsonDocument.Parse(buf ?? new byte[0]))
                {
                    var root = document.RootElement;
                    model._canvasWidth = root.GetProperty("canvas_width").GetSingle();
                    model._canvasHeight = root.GetProperty("canvas_height").GetSingle();
                    foreach (var drawable in root.GetProperty("drawables").EnumerateObject())
                    {
                        model._drawDataIds.Add(drawable.Name);
                        model._drawDataPoints.Add(drawable.Value.EnumerateArray().Select(v => v.GetSingle()).ToArray());
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is KeyNotFoundException || e is FormatException)
            {
                return new Live2DModelUnity();
            }
            return model;
        }

        public float getCanvasWidth()
        {
            return _canvasWidth;
        }

        public float getCanvasHeight()
        {
            return _canvasHeight;
        }

        /// <summary>The drawable's index, or -1 when the model has none with that id.</summary>
        public int getDrawDataIndex(string drawDataId)
        {
            return _drawDataIds.IndexOf(drawDataId);
        }

        /// <summary>The drawable's points as x, y pairs in canvas units; parameters do not deform them here.</summary>
        public float[] getTransformedPoints(int drawIndex)
        {
            return _drawDataPoints[drawIndex];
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
