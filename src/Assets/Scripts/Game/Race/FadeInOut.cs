// The race scene's screen fader, a full-screen image whose alpha goes
// between clear (0) and black (1).
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the alpha of a full-screen mask, either at once or through the DoFade coroutine. Each
/// public call first stops any running fade, so the newest request wins instead of two coroutines
/// setting alpha.
/// </summary>
public class FadeInOut : MonoBehaviour
{
    public Image mask;
    public float fadeTime = 0.5f;

    public void BlackSceneImmediately()
    {
        StopAllCoroutines();
        SetAlpha(1f);
    }

    // fade: darken over fadeTime; otherwise at once.
    public void BlackScene(bool fade)
    {
        StopAllCoroutines();
        if (fade)
            StartCoroutine(DoFade(1f, 0f, fadeTime));
        else
            SetAlpha(1f);
    }

    public void ClearScene(float delay, float duration)
    {
        StopAllCoroutines();
        StartCoroutine(DoFade(0f, delay, duration));
    }

    /// <summary>
    /// Fades from the alpha the mask has now, so an interrupted fade carries on from there: 0.2 to
    /// 0 over 0.5 s gives 0.1 at 0.25 s.
    /// </summary>
    IEnumerator DoFade(float to, float delay, float duration)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);
        float from = GetMask().color.a;
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            SetAlpha(Mathf.Lerp(from, to, t / duration));
            yield return null;
        }
        // The loop stops short of the target, so this sets it exactly; a zero duration skips
        // straight here.
        SetAlpha(to);
    }

    Image GetMask()
    {
        if (mask == null)
            mask = GetComponent<Image>();
        return mask;
    }

    void SetAlpha(float a)
    {
        Image g = GetMask();
        Color c = g.color;
        c.a = a;
        g.color = c;
    }
}
