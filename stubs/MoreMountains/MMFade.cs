// Working replacement of the runner engine's MMFade (see README).
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.Tools
{
    public static class MMFade
    {
        /// <summary>
        /// A coroutine that turns the image's colour into color over duration seconds of real
        /// time, so a fade also runs while the game is paused.
        /// </summary>
        public static IEnumerator FadeImage(Image target, float duration, Color color)
        {
            Color from = target.color;
            float elapsed = 0f;
            while (elapsed < duration)
            {
                float t = elapsed / duration;
                target.color = new Color(from.r + (color.r - from.r) * t, from.g + (color.g - from.g) * t,
                    from.b + (color.b - from.b) * t, from.a + (color.a - from.a) * t);
                yield return null;
                elapsed += Time.unscaledDeltaTime;
            }
            target.color = color;
        }
    }
}
