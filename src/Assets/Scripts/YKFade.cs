using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 渐变 coroutines; each one stops quietly once its target is destroyed.
/// </summary>
public static class YKFade
{
    /// <summary>
    /// Fades a sprite to the color over duration.
    /// </summary>
    public static IEnumerator FadeSprite(SpriteRenderer target, float duration, Color color)
    {
        // Unity's == reports a destroyed object as null. This check, and the one after each yield,
        // ends the fade quietly once the target is gone.
        if (target == null)
            yield break;

        Color startColor = target.color;
        // t advances by this frame's share of duration, so duration 1 at 60 fps takes about 60
        // frames. Time.deltaTime is scaled, so the fade stalls while timeScale is 0.
        for (float t = 0f; t < 1f; t += Time.deltaTime / duration)
        {
            target.color = Color.Lerp(startColor, color, t);
            yield return null;
            if (target == null)
                yield break;
        }

        // The loop stops before t reaches 1, so the exact end color is set here.
        target.color = color;
    }

    /// <summary>
    /// Fades a UI image to the color over duration.
    /// </summary>
    public static IEnumerator FadeImage(Image target, float duration, Color color)
    {
        if (target == null)
            yield break;

        Color startColor = target.color;
        for (float t = 0f; t < 1f; t += Time.deltaTime / duration)
        {
            // Same stepping as FadeSprite: t grows by deltaTime / duration each frame.
            target.color = Color.Lerp(startColor, color, t);
            yield return null;
            if (target == null)
                yield break;
        }

        target.color = color;
    }

    /// <summary>
    /// Waits delay, then fades the group's alpha over duration.
    /// </summary>
    public static IEnumerator FadeCanvasGroup(CanvasGroup target, float duration, float alpha, float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        // The null check comes after the delay so that a group destroyed while waiting is caught.
        if (target == null)
            yield break;

        float startAlpha = target.alpha;
        for (float t = 0f; t < 1f; t += Time.deltaTime / duration)
        {
            target.alpha = Mathf.Lerp(startAlpha, alpha, t);
            yield return null;
            if (target == null)
                yield break;
        }

        target.alpha = alpha;
    }
}
