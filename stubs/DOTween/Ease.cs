// Working replacement of DOTween's called members: the eases the scripts name (see README).
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>OutQuad is the default of every tween.</summary>
    public enum Ease
    {
        /// <summary>
        /// This stub has only these eleven eases, while DOTween's Ease also has Linear, the Sine,
        /// Quart and other families, and the Flash eases. The numbers differ too: OutQuad is 0
        /// here, but DOTween's 0 is Unset, so a cast int gives a different ease.
        /// </summary>
        OutQuad, InOutQuad, InOutCubic, InQuint, OutQuint, OutCirc, OutExpo,
        OutBack, InOutBack, OutElastic, OutBounce
    }

    internal static class EaseCurves
    {
        const float DefaultOvershoot = 1.70158f;
        const float DefaultPeriod = 0.3f;

        /// <summary>Maps the time share t (0..1) to the value share; Back and Elastic go beyond 1 on the way.</summary>
        internal static float Evaluate(Ease ease, float t, float amplitude, float period)
        {
            float u = 1f - t;
            switch (ease)
            {
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - 4f * u * u * u;
                case Ease.InQuint:
                    return t * t * t * t * t;
                case Ease.OutQuint:
                    return 1f - u * u * u * u * u;
                case Ease.OutCirc:
                    return Mathf.Sqrt(1f - u * u);
                case Ease.OutExpo:
                    return 1f - Mathf.Pow(2f, -10f * t);
                case Ease.OutBack:
                    {
                        float s = float.IsNaN(amplitude) ? DefaultOvershoot : amplitude;
                        return 1f + (s + 1f) * -u * u * u + s * u * u;
                    }
                case Ease.InOutBack:
                    {
                        float s = (float.IsNaN(amplitude) ? DefaultOvershoot : amplitude) * 1.525f;
                        float x = 2f * t;
                        if (x < 1f)
                        {
                            return 0.5f * x * x * ((s + 1f) * x - s);
                        }
                        x -= 2f;
                        return 0.5f * (x * x * ((s + 1f) * x + s) + 2f);
                    }
                case Ease.OutElastic:
                    {
                        // A decaying sine that starts at the end value's first overshoot.
                        float a = float.IsNaN(amplitude) || amplitude < 1f ? 1f : amplitude;
                        float p = float.IsNaN(period) || period <= 0f ? DefaultPeriod : period;
                        float shift = p / (2f * Mathf.PI) * Mathf.Asin(1f / a);
                        return a * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - shift) * 2f * Mathf.PI / p) + 1f;
                    }
                case Ease.OutBounce:
                    return Bounce(t);
                default:
                    return 1f - u * u;
            }
        }

        /// <summary>Four falling arcs, each lower than the last, that land on 1.</summary>
        static float Bounce(float t)
        {
            const float k = 7.5625f;
            if (t < 1f / 2.75f)
            {
                return k * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return k * t * t + 0.984375f;
        }
    }
}
