using UnityEngine;

namespace Lorderix
{
    public static class RectUtil
    {
        /// <summary>
        /// The smallest axis-aligned rect holding every point.
        /// </summary>
        public static Rect GenerateSmallestRectContains(this Vector2[] points)
        {
            // The bounds start inverted, so the first point sets all four. For example, (1,2) and
            // (4,0) give a rect at (1,0) with size (3,2).
            float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
            foreach (var p in points)
            {
                xMin = System.Math.Min(xMin, p.x);
                yMin = System.Math.Min(yMin, p.y);
                xMax = System.Math.Max(xMax, p.x);
                yMax = System.Math.Max(yMax, p.y);
            }
            return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
        }
    }
}
