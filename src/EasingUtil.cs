/*
 * Easing curves that map progress (0 to 1) onto start to end. Each curve first turns end into the
 * change (end minus start), shapes the progress, scales the change by it and adds start back. The
 * in-out variants double the progress so that the first half eases in and the second half eases
 * out, meeting halfway.
 */
using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// Easing curves in the form f(start, end, value): value runs from 0 to 1 and the result from start to end.
    /// </summary>
    public static class EasingUtil
    {
        public static float linear(float start, float end, float value)
        {
            return Mathf.Lerp(start, end, value);
        }

        public static float easeInQuad(float start, float end, float value)
        {
            end -= start;
            // For start 0, end 10 and value 0.5 this gives 10 * 0.25 = 2.5.
            return end * value * value + start;
        }

        public static float easeOutQuart(float start, float end, float value)
        {
            // Shifting value down by one flattens the curve at value 1. For 0 to 10 at value 0.5:
            // -10 * (0.0625 - 1) = 9.375.
            value--;
            end -= start;
            return -end * (value * value * value * value - 1) + start;
        }

        public static float easeOutQuint(float start, float end, float value)
        {
            value--;
            end -= start;
            return end * (value * value * value * value * value + 1) + start;
        }

        public static float easeInOutQuint(float start, float end, float value)
        {
            // Progress now runs from 0 to 2, and below 1 is the first half.
            value /= .5f;
            end -= start;
            if (value < 1)
            {
                return end * 0.5f * value * value * value * value * value + start;
            }
            value -= 2;
            return end * 0.5f * (value * value * value * value * value + 2) + start;
        }

        public static float easeOutExpo(float start, float end, float value)
        {
            end -= start;
            // At value 1 the factor is 1 - 1/1024, so the result comes very close to end without
            // quite reaching it.
            return end * (-System.MathF.Pow(2, -10 * value) + 1) + start;
        }

        public static float easeOutCirc(float start, float end, float value)
        {
            value--;
            end -= start;
            return end * System.MathF.Sqrt(1 - value * value) + start;
        }

        public static float easeInOutCirc(float start, float end, float value)
        {
            value /= .5f;
            end -= start;
            if (value < 1)
            {
                return -end * 0.5f * (System.MathF.Sqrt(1 - value * value) - 1) + start;
            }
            value -= 2;
            return end * 0.5f * (System.MathF.Sqrt(1 - value * value) + 1) + start;
        }

        public static float easeInOutBack(float start, float end, float value)
        {
            // s sets the overshoot. In the first half the result dips below start, and in the
            // second half it passes end before settling on it.
            float s = 1.70158f * 1.525f;
            end -= start;
            value /= .5f;
            if (value < 1)
            {
                return end * 0.5f * (value * value * ((s + 1) * value - s)) + start;
            }
            value -= 2;
            return end * 0.5f * (value * value * ((s + 1) * value + s) + 2) + start;
        }
    }
}
