/*
 * Shows a text tip, and optionally a background behind it, that fade in and then fade out after a
 * delay, using DOTween. SetImgTips also fits the background's width to the text at the end of the
 * frame and deactivates this GameObject once the background has faded out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using DG.Tweening;

public class FadeTips : MonoBehaviour
{
	public Text Tips;
	public Image BG;

	private float secend;

	void Start()
	{
		if (!Tips)
			Tips = GetComponent<Text>();
	}

	public void SetTips(string str)
	{
		Tips.text = str;
        ResetTips();
    }

    public void SetImgTips(string str, float imgfDifference, float duration = 2.0f)
    {
        Tips.text = str;
        ResetBg(duration);
        ResetTips(duration);
        StartCoroutine(Wait(imgfDifference));
    }

    /// <summary>
    /// Kills any running fades, sets alpha to 0 and fades in over 0.5s. A second fade back to 0
    /// starts after the given delay (3s from SetTips) and clears the text when it ends.
    /// </summary>
    private void ResetTips(float duration = 3f)
    {
        Tips.DOKill();
        Tips.DOFade(0, 0);
        Tips.DOFade(1, 0.5f);
        Tips.DOFade(0, 0.5f).SetDelay(duration).OnComplete(delegate () { Tips.text = string.Empty; });
    }
    private void ResetBg(float duration)
    {
        BG.DOKill();
        BG.DOFade(0, 0);
        BG.DOFade(1, 0.5f);
        BG.DOFade(0, 0.5f).SetDelay(duration).OnComplete(delegate () { gameObject.SetActive(false); }); 
    }
    /// <summary>
    /// Reads Tips' width only after the frame ends, so a width of 200 with a difference of 40 gives
    /// a background 240 wide with its height unchanged.
    /// </summary>
    IEnumerator Wait(float difference)
    {
        yield return new WaitForEndOfFrame();
        BgFitter(difference);       
    }

    private void BgFitter(float  difference)
    {
        BG.rectTransform.sizeDelta = new Vector2(Tips.rectTransform.sizeDelta.x + difference, BG.rectTransform.sizeDelta.y);
    }

}
