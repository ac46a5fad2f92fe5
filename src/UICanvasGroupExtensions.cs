/*
 * Fades a CanvasGroup's alpha over time with a coroutine, keeping at most one running fade per
 * group in a static map, so a new call stops the old fade first. The coroutine eases alpha with
 * SmoothStep, can activate the object before fading and deactivate it after fading to zero, and
 * rechecks each frame whether the group was destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class UICanvasGroupExtensions
{
    /// <summary>
    /// Entries stay after a fade finishes and are replaced by the next call for the same group.
    /// </summary>
    public static Dictionary<CanvasGroup, Coroutine> m_canvasGroups = new Dictionary<CanvasGroup, Coroutine>();

    public static void CrossFadeAlpha(this CanvasGroup canvasGroup, float alpha, float duration, bool ignoreTimeScale,
        bool setActive = false)
    {
        // cancel existing transitions
        Coroutine coroutine;
        if (m_canvasGroups.TryGetValue(canvasGroup, out coroutine))
        {
            CoroutineHelper.StopCoroutine(coroutine);
            m_canvasGroups.Remove(canvasGroup);
        }

        // start transition coroutine
        m_canvasGroups.Add(canvasGroup,
            CoroutineHelper.StartCoroutine(CrossFadeAlphaCoroutine(canvasGroup, alpha, duration, ignoreTimeScale, setActive)));
    }

    public static IEnumerator CrossFadeAlphaCoroutine(CanvasGroup canvasGroup, float alpha, float duration,
        bool ignoreTimeScale, bool setActive)
    {
        // can't cross-fade a non-existing GameObject!
        if (canvasGroup == null || canvasGroup.gameObject == null)
            yield break;

        if (setActive && !canvasGroup.gameObject.activeSelf && canvasGroup != null && canvasGroup.gameObject != null)
        {
            canvasGroup.gameObject.SetActive(true);
            canvasGroup.alpha = 0;
        }

        var startAlpha = canvasGroup != null && canvasGroup.gameObject != null ? canvasGroup.alpha : 0;
        // time runs from 0 to just past 1; with duration 0.5 at 60 fps it grows by 1/30 per frame,
        // taking about 31 frames, while a zero duration makes the step infinite and ends the loop
        // after one frame.
        var time = 0.0f;

        // the amount of time it takes to normalize t over unity scaled time
        var recipDuration = 1/duration;

        // note that this transition ignores the timescale
        if (ignoreTimeScale)
        {
            while (time <= 1f)
            {
                // Unity's overloaded == makes a destroyed object compare equal to null, which is
                // why each frame checks again.
                if (canvasGroup != null && canvasGroup.gameObject != null)
                {
                    canvasGroup.alpha = Mathf.SmoothStep(startAlpha, alpha, time);
                }

                time += Time.unscaledDeltaTime * recipDuration;
                yield return null;
            }
        }
        else
        {
            while (time <= 1f)
            {
                if (canvasGroup != null && canvasGroup.gameObject != null)
                {
                    canvasGroup.alpha = Mathf.SmoothStep(startAlpha, alpha, time);
                }

                time += Time.deltaTime * recipDuration;
                yield return null;
            }
        }

        if (canvasGroup != null && canvasGroup.gameObject != null)
        {
            // The loop stops once time passes 1, possibly before alpha reached the target, so the
            // exact value is set here.
            canvasGroup.alpha = alpha;
        }

        if (setActive && alpha == 0 && canvasGroup != null && canvasGroup.gameObject != null)
        {
            canvasGroup.gameObject.SetActive(false);
        }
    }
}
