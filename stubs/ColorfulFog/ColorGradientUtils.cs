// Stand-in for the fog effect's Util.ColorGradientUtils (gradient helpers: a real blend of two gradients).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Util
{
    public static class ColorGradientUtils
    {
        /// <summary>
        /// Blends two gradients by t (0 gives a, 1 gives b): keys at every time where either has a key, each the
        /// blend of both gradients evaluated there.
        /// </summary>
        public static Gradient Lerp(Gradient a, Gradient b, float t)
        {
            t = Mathf.Clamp01(t);
            List<float> colorTimes = a.colorKeys.Select(k => k.time).Concat(b.colorKeys.Select(k => k.time)).Distinct().OrderBy(x => x).ToList();
            List<float> alphaTimes = a.alphaKeys.Select(k => k.time).Concat(b.alphaKeys.Select(k => k.time)).Distinct().OrderBy(x => x).ToList();

            var colorKeys = new GradientColorKey[colorTimes.Count];
            for (int i = 0; i < colorTimes.Count; i++)
            {
                float time = colorTimes[i];
                Color color = Color.Lerp(a.Evaluate(time), b.Evaluate(time), t);
                color.a = 1f;
                colorKeys[i] = new GradientColorKey(color, time);
            }

            var alphaKeys = new GradientAlphaKey[alphaTimes.Count];
            for (int i = 0; i < alphaTimes.Count; i++)
            {
                float time = alphaTimes[i];
                alphaKeys[i] = new GradientAlphaKey(Mathf.Lerp(a.Evaluate(time).a, b.Evaluate(time).a, t), time);
            }

            var result = new Gradient();
            result.SetKeys(colorKeys, alphaKeys);
            return result;
        }
    }
}
