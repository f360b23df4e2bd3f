// Stand-in for Slate's Easing and EaseType (Slate cutscene sequencer: the easing the game calls, with its real formula).
using UnityEngine;

namespace Slate
{
    public enum EaseType
    {
        Linear,
        QuadraticInOut
    }

    public static class Easing
    {
        /// <summary>Eases from..to at t (0..1): quadratic in-out gives 2t² up to the middle, then mirrors it.</summary>
        public static float Ease(EaseType type, float from, float to, float t)
        {
            return from + (to - from) * Ease(type, t);
        }

        private static float Ease(EaseType type, float t)
        {
            t = Mathf.Clamp01(t);
            switch (type)
            {
                case EaseType.QuadraticInOut:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default:
                    return t;
            }
        }
    }
}
