// Stand-in of UnityEngine.Mathf (engine stand-in): float math helpers.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Min(params float[] values)
        {
            var m = values.Length == 0 ? 0f : values[0];
            foreach (var v in values)
            {
                m = v < m ? v : m;
            }
            return m;
        }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int ClosestPowerOfTwo(int value)
        {
            var lower = 1;
            while (lower * 2 <= value)
            {
                lower *= 2;
            }
            return value - lower < lower * 2 - value ? lower : lower * 2;
        }
    }
}
