using UnityEngine;

namespace BeltezaGames
{
    public enum LerpType { EaseInOutQuart }

    public static class EasyType
    {
        // t is clamped to 0..1, so every ease ends exactly at its end value.
        public static float MatchedLerpType(LerpType lerpType, float t)
        {
            t = Mathf.Clamp01(t);
            float u = 1.0f - t;
            return t < 0.5f ? 8.0f * t * t * t * t : 1.0f - 8.0f * u * u * u * u;
        }
    }
}
