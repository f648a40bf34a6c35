/*
 * Drives DOTween animations on a UI RectTransform or its Graphic: scale, rotation, fade, color,
 * world position and anchored position, plus a slide-in and slide-out pair for panels. Most entry
 * points kill the tween held in lastTweener, start a new one and store it there, so one call
 * normally replaces the previous animation, and the public Kill stops whatever is stored. The
 * short overloads only fill in defaults and forward to the longest overload of the same name. The
 * panel helpers do not use lastTweener; they kill and create tweens targeting the RectTransform
 * directly.
 */
using UnityEngine;
using DG.Tweening;

public class GrahpicAniSettle : MonoBehaviour
{
	/// <summary>
	/// Filled on first access through Rect; the getter fetches the component again whenever the
	/// cache compares equal to null.
	/// </summary>
	private RectTransform rect;
	private RectTransform Rect
	{
		get 
		{
			if(null == rect)
			{
				rect = GetComponent<RectTransform>();
			}

			return rect;
		}

	}

    /// <summary>
    /// Single slot for the latest tween; starting a new one overwrites it, so Kill can only reach
    /// the most recent.
    /// </summary>
    private Tween lastTweener;

    public void DoTweenerScaleAni(Vector3 target, float duration)
    {
        DoTweenerScaleAni(target, duration, null);

    }

    public void DoTweenerScaleAni(Vector3 target, float duration, TweenCallback oncomplate)
    {
		// No delay, one play and loop type value 0; with a single loop the loop type does not
		// change playback.
		DoTweenerScaleAni(target, 0f, duration, 1, 0, oncomplate);

	}
	public void DoTweenerScaleAni(Vector3 target, float delay, float duration, int loopNum, int loopType, TweenCallback oncomplate)
	{
		if(null != lastTweener)
			lastTweener.Kill ();

		lastTweener=Rect.DOScale (target, duration);
		if(delay>0)
			lastTweener.SetDelay (delay);
		// Runs on unscaled time, so the animation still plays while Time.timeScale is 0.
		lastTweener.SetUpdate (true);
		// loopType, and esType in the sibling overloads, are cast straight to DOTween's enums, so
		// callers pass the enums' underlying integer values.
		lastTweener.SetLoops (loopNum, (DG.Tweening.LoopType)loopType);
		lastTweener.SetEase (Ease.InSine);
		if(null != oncomplate)
			lastTweener.OnComplete (oncomplate);
	}
    public void DoTweenRocationAni(Vector3 target, float duration)
    {
        DoTweenRocationAni(target, duration, null);

	}
	public void DoTweenRocationAni (Vector3 target, float duration, TweenCallback callback)
	{
		// Defaults: no delay, one loop, loop type 2 and ease 1, all passed as raw enum values.
		DoTweenRocationAni (target, 0, duration, 1, 2, 1, callback);
	}
	public void DoTweenRocationAni(Vector3 target, float delay, float duration, int loopNum, int loopType, int esType, TweenCallback oncomplate)
    {
        if (null != lastTweener)
            lastTweener.Kill();

        // Rotation is zeroed before each tween, so it starts from a zero angle rather than where a
        // killed rotation stopped.
        Rect.localEulerAngles = Vector3.zero;
        lastTweener = Rect.DORotate(target, duration);

        if (delay > 0)
            lastTweener.SetDelay(delay);

		lastTweener.SetUpdate (true);
        lastTweener.SetLoops(loopNum, (DG.Tweening.LoopType)loopType);
        lastTweener.SetEase((Ease)esType);

        if (null != oncomplate)
            lastTweener.OnComplete(oncomplate);
    }

    public void DoTweenScaleAni(Vector3 target, float duration)
    {
        DoTweenScaleAni(target, duration, null);
    }

	public void DoTweenScaleAni (Vector3 target, float duration, TweenCallback callback)
	{
		DoTweenScaleAni (target, 0, duration, 1, 2, 1, callback);
	}

    public void DoTweenScaleAni(Vector3 target, float delay, float duration, int loopNum, int loopType, int esType, TweenCallback callback)
    {
        if (null != lastTweener)
            lastTweener.Kill();

        lastTweener = Rect.DOScale(target, duration);
		lastTweener.SetUpdate (true);
        if (delay > 0)
            lastTweener.SetDelay(delay);

        lastTweener.SetLoops(loopNum, (DG.Tweening.LoopType)loopType);
        lastTweener.SetEase((Ease)esType);

        if (null != callback)
            lastTweener.OnComplete(callback);

    }

    public void DoTweenFadeAni(float target, float duration)
    {
        DoTweenFadeAni(target, 0, duration, null, false);
    }

    public void DoTweenFadeAni(float target, float delay, float duration, TweenCallback callback, bool combine)
    {
		// With combine set, the running tween is left alive and only replaced in lastTweener, so
		// it keeps playing alongside the fade while Kill no longer reaches it.
		if(!combine)
		{
			if(null != lastTweener)
			lastTweener.Kill();
		}

        // Looked up on every call; the object needs an Image, Text or other Graphic for the fade.
        UnityEngine.UI.Graphic img = GetComponent<UnityEngine.UI.Graphic>();

        lastTweener = img.DOFade(target, duration);

        if (delay > 0)
            lastTweener.SetDelay(delay);

		lastTweener.SetUpdate (true);
		lastTweener.SetEase(Ease.InSine);

        if (null != callback)
            lastTweener.OnComplete(callback);
    }

    public void DoTweenColorAni(Color target, float delay, float duration, TweenCallback callBack)
    {
        if (null != lastTweener)
            lastTweener.Kill();

        UnityEngine.UI.Graphic img = GetComponent<UnityEngine.UI.Graphic>();

        lastTweener = img.DOColor(target, duration);

        if (delay > 0)
            lastTweener.SetDelay(delay);

        lastTweener.SetUpdate(true);

        lastTweener.SetEase(Ease.InSine);

        if (null != callBack)
            lastTweener.OnComplete(callBack);
    }
    public void DoTweenColorAni(Color target, float delay, float duration)
    {
        if (null != lastTweener)
            lastTweener.Kill();

        UnityEngine.UI.Graphic img = GetComponent<UnityEngine.UI.Graphic>();

        lastTweener = img.DOColor(target, duration);

        if (delay > 0)
            lastTweener.SetDelay(delay);

        lastTweener.SetUpdate(true);

        lastTweener.SetEase(Ease.InSine);

    }

    public void DoTweenPosAni(Vector3 pos, float duration)
    {
        DoTweenPosAni(pos, duration, null);
    }
    public void DoTweenPosAni(Vector3 pos, float duration, TweenCallback callback)
    {
        DoTweenPosAni(pos, duration, 0, callback);
    }

    public void DoTweenPosAni(Vector3 pos, float duration, float delay, TweenCallback callback)
    {
        // Moves in world space; the stored tween is not killed here, only replaced in lastTweener,
        // so both can run together.
        lastTweener = Rect.DOMove(pos, duration, false);
		lastTweener.SetUpdate (true);
        if (delay > 0)
            lastTweener.SetDelay(delay);

        if (null != callback)
            lastTweener.OnComplete(callback);

		lastTweener.SetEase(Ease.InSine);
    }

    public void DoAnchoredPosX(float pos, float duration, int easeType)
    {
        if (null != lastTweener)
            lastTweener.Kill();

        // These three anchored-position variants do not call SetUpdate(true), so they keep
        // DOTween's default update setting.
        lastTweener = Rect.DOAnchorPosX(pos, duration, false);
        lastTweener.SetEase((Ease)easeType);
    }
    public void DoAnchoredPosY(float pos, float duration,int easeType)
    {
        if (null != lastTweener)
            lastTweener.Kill();

        lastTweener = Rect.DOAnchorPosY(pos, duration, false);
        lastTweener.SetEase((Ease)easeType);
    }
    public void DoAnchoredPos(Vector2 pos, float duration, int easeType)
    {
        if (null != lastTweener)
            lastTweener.Kill();

        lastTweener = Rect.DOAnchorPos(pos, duration, false);
        lastTweener.SetEase((Ease)easeType);
    }

    public void ReadyToOpenTween(float offset = 800.0f)
    {
        // Pushes the panel sideways to X = offset (800 by default), keeping Y, so OpenPanelPos can
        // slide it in.
        Rect.anchoredPosition = new Vector2 (offset, Rect.anchoredPosition.y);
    }

    public Tweener OpenPanelPos(float offset=800.0f)
    {
    	// Kills every tween targeting this RectTransform, so a half-finished open or close cannot
    	// fight the new slide.
    	DOTween.Kill (Rect);
    	// A zero-duration tween moves X to offset before the slide starts.
    	Rect.DOAnchorPosX(offset, 0f, false);
        // Slides back to X = 0 over 0.3 s after a 0.1 s wait; the tween is returned, not stored,
        // so this component's Kill does not stop it.
        return Rect.DOAnchorPosX (0.0f, 0.3f, false).SetDelay(0.1f);
    }

	public void ClosePanelPos(float offset=800.0f)
	{
		DOTween.Kill(Rect);

        // PopCavNode(1) runs only when the 0.3 s slide to offset completes; killing this tween
        // earlier skips that call.
        Rect.DOAnchorPosX(offset, 0.3f, false).OnComplete(()=> 
		{ 
			LuaCavManager.PopCavNode(1); 
		});

	}

	public void Kill()
	{
		if(null != lastTweener)
			lastTweener.Kill ();
	}
}
