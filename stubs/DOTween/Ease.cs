// Stand-in for DOTween's eases (DG.Tweening.Ease, DG.Tweening.Core.Easing.EaseManager), written for this project:
// the standard easing equations (sine, power, expo, circ, elastic, back, bounce).
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween's Ease, this enum has no Flash, InFlash, OutFlash or InOutFlash members and
    /// no internal zero or custom entries.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }
}

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        const float PI = (float)Math.PI;

        // Eased progress (exactly 0 at the start and 1 at the end; back and elastic go past between) at time of
        // duration.
        // overshootOrAmplitude is the back overshoot; period is the elastic period (0: 0.3 of the duration).
        public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0f || time >= duration) return 1f;
            if (time <= 0f) return 0f;
            float t = time / duration;
            float s = overshootOrAmplitude, p = period > 0f ? period / duration : 0.3f;
            switch (easeType)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * PI / 2f);
                case Ease.OutSine: return (float)Math.Sin(t * PI / 2f);
                case Ease.InOutSine: return -((float)Math.Cos(PI * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - (float)Math.Sqrt(Math.Max(0f, 1f - 4f * t * t))) / 2f
                                    : ((float)Math.Sqrt(Math.Max(0f, 1f - (2f - 2f * t) * (2f - 2f * t))) + 1f) / 2f;
                // The elastic eases here ignore overshootOrAmplitude and use only the period.
                // DOTween also scales the wave by the amplitude and shifts its phase by it when
                // the amplitude is at least 1.
                case Ease.InElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t - 1f - p / 4f) * 2f * PI / p));
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - p / 4f) * 2f * PI / p)) + 1f;
                case Ease.InOutElastic:
                    {
                        if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                        float q = p * 1.5f, u = 2f * t - 1f;
                        double w = Math.Sin((u - q / 4f) * 2f * PI / q);
                        return u < 0f ? -0.5f * (float)(Math.Pow(2, 10 * u) * w) : (float)(Math.Pow(2, -10 * u) * w) * 0.5f + 1f;
                    }
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    {
                        float s2 = s * 1.525f, u = 2f * t;
                        if (u < 1f) return 0.5f * u * u * ((s2 + 1f) * u - s2);
                        u -= 2f;
                        return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
                    }
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default: return Out(t, 2);
            }
        }

        static float In(float t, int n) { return (float)Math.Pow(t, n); }
        static float Out(float t, int n) { return 1f - (float)Math.Pow(1f - t, n); }
        static float InOut(float t, int n) { return t < 0.5f ? (float)Math.Pow(2, n - 1) * (float)Math.Pow(t, n) : 1f - (float)Math.Pow(2f - 2f * t, n) / 2f; }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
