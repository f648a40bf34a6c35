/*
 * Cycles a Graphic's colour while enabled: after delay it fades linearly to targetColor, then
 * waits staticDuration seconds, fades back to the colour captured in Awake, and repeats.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;

public class StarGrahpicFade : MonoBehaviour 
{
	public float delay;
	public float fadeDuration = 1.0f;
	public float staticDuration = 3.0f;
	private Color origin;
	private Tween eTween;

	public Color targetColor;

	private Graphic mGraphic;

	void Awake()
	{
        mGraphic = gameObject.GetComponent<Graphic>();
		origin = mGraphic.color;
	}

	void OnEnable()
	{
		// Restoring origin on enable makes each activation start the cycle from the original
		// colour.
		mGraphic.color = origin;
		StartCoroutine (FadeInDelay());
    }

    void OnDisable()
    { 
        StopAllCoroutines();
        eTween.Kill(false);
    }

	private void FadeForward()
	{
		StartCoroutine(OnFadeForward());
	}

	private IEnumerator FadeInDelay()
	{
		yield return new WaitForSeconds (delay);

		FadeIn ();
	}

	private IEnumerator OnFadeForward()
	{
		yield return new WaitForSeconds (staticDuration);

		eTween = Set (origin, fadeDuration);
		eTween.OnComplete (FadeIn);
	}

	private void FadeIn()
	{
		var tween = Set (targetColor, fadeDuration);
        tween.OnComplete(FadeForward);
	}

	private Tween Set(Color target, float duration)
	{
		eTween = mGraphic.DOColor(target, duration);
		// SetUpdate(true) runs the tween on unscaled time, so fades continue while Time.timeScale
		// is zero.
		eTween.SetUpdate (true);
		eTween.SetEase(Ease.Linear);
		return eTween;
    }
}
