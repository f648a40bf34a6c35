/*
 * Keeps a speech bubble on a UI canvas pinned over a moving 3D target. It is offset along the
 * target's own axes, then in screen space, scaled by camera distance and clamped so it stays
 * inside the parent rect. StartFollow sets the target and options and shows the bubble either at
 * once or after a delay through a coroutine. LateUpdate then moves it each frame while following
 * is on. An optional duration counts up in LateUpdate and calls HideAct once; its scale-out tween
 * then deactivates the GameObject, and ShowAct kills that tween if it runs first.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class UIBubbleFollow : MonoBehaviour
{
    // 注意!!!:父容器繼承的RectTransform一定要滿足左下至右上!!!

    public Transform target;
    public Vector3 fixed3d;
    public Vector2 fixed2d;
    public Image imgBubble;
    public Text lbTalk;
	public float baseCamDistance = 2.5f;

    RectTransform _bubbleRectTrans;
    RectTransform _rootRect;

    bool _isFollow = true;

    /// <summary>
    /// -1 means no timeout; any other value is the number of seconds before the bubble hides
    /// itself.
    /// </summary>
    float _duration;
    float _followTime;

    /// <summary>
    /// Pending delayed resume, kept so a newer delayed StartFollow can cancel it before starting
    /// its own.
    /// </summary>
    Coroutine _lastCoroutine;

    // anchoredPosition的範圍
    float _minX, _maxX, _minY, _maxY;

    void Start()
    {
        if (_bubbleRectTrans == null)
        {
            _bubbleRectTrans = this.GetComponent<RectTransform>();
        }

        _rootRect = this.transform.parent.GetComponent<RectTransform>();

        // Bounds keep the bubble's center at least half its size from each edge, e.g. a 200-wide
        // bubble in a 1280-wide parent gives _minX 100 and _maxX 1180. They are computed once, so
        // later size changes are not reflected.
        _minX = _bubbleRectTrans.sizeDelta.x / 2;
        _maxX = _rootRect.rect.width - _bubbleRectTrans.sizeDelta.x / 2;
        //是到o的距离，的一半
        _minY = _bubbleRectTrans.sizeDelta.y / 2;
        _maxY = _rootRect.rect.height - _bubbleRectTrans.sizeDelta.y / 2;
    }

    void LateUpdate()
    {
        if (target == null || !_isFollow)
        {
            return;
        }

        // Once the elapsed time passes the duration, HideAct runs and _duration goes back to -1 so
        // the hide fires a single time.
        if (_duration != -1)
        {
            if (_followTime > _duration)
            {
                HideAct();
                _duration = -1;
            }
            else
            {
                _followTime += Time.deltaTime;
            }
        }
        // 可依照camDistance調整
        float despScale = baseCamDistance / Vector3.Distance(target.position, Camera.main.transform.position);
        Vector3 vec3 = target.position + target.right * fixed3d.x + target.up * fixed3d.y + target.forward * fixed3d.z;
        // Viewport coordinates run 0 to 1 and are multiplied by the parent size, so x 0.5 in a
        // 1280-wide parent gives 640 before offsets. despScale is baseCamDistance over the real
        // distance: at 5 units with a base of 2.5, the bubble and its horizontal offset are
        // halved, while the vertical offset is not scaled.
        Vector2 vec2 = Camera.main.WorldToViewportPoint(vec3);
        Vector2 finalPos = new Vector2(vec2.x * _rootRect.rect.width + fixed2d.x * despScale, vec2.y * _rootRect.rect.height + fixed2d.y);

        // 限制範圍
        finalPos.x = Mathf.Max(_minX, finalPos.x);
        finalPos.x = Mathf.Min(_maxX, finalPos.x);
        finalPos.y = Mathf.Max(_minY, finalPos.y);
        finalPos.y = Mathf.Min(_maxY, finalPos.y);
        // A target closer than baseCamDistance gives a ratio above 1, so the bubble grows beyond
        // its normal size.
        _bubbleRectTrans.localScale = Vector3.one * despScale;
        _bubbleRectTrans.anchoredPosition = finalPos;
    }

    public void StopFollow()
    {
        _isFollow = false;
        // Hides only the image; the GameObject stays active, so ShowAct can bring the bubble back.
        imgBubble.gameObject.SetActive(false);
    }

    public void SetTalk(string talk)
    {
        lbTalk.text = talk;
    }

	public void StartFollow(Transform t, Vector3 vec3, Vector2 vec2, float dist = 2.5f, bool isFlip = false, float duration = -1, float delay = 0)
    {
        this.gameObject.SetActive(true);

        target = t;
        fixed3d = vec3;
        fixed2d = vec2;
		baseCamDistance = dist;
		                 
        // Flipping rotates both the image and the text 180 degrees about Y; the else branch resets
        // them so an earlier flip does not carry over.
        if (isFlip) 
		{
            imgBubble.rectTransform.localRotation = Quaternion.Euler(new Vector3 (0, 180, 0));
            lbTalk.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
		else
		{
            imgBubble.rectTransform.localRotation = Quaternion.identity;
            lbTalk.rectTransform.localRotation = Quaternion.identity;
        }

        _duration = duration;

        // Elapsed time resets only when a timeout is given; with -1 LateUpdate never reads it.
        if (duration != -1)
        {
            _followTime = 0;
        }

        // With a delay, following is switched off and the image hidden until ResumeFollow turns
        // both back on.
        if (delay > 0)
        {
            StopFollow();

            if (_lastCoroutine != null)
            {
                StopCoroutine(_lastCoroutine);
            }

            _lastCoroutine = StartCoroutine(ResumeFollow(delay));
        }
        else
        {
            _isFollow = true;
            ShowAct();
        }
    }

    IEnumerator ResumeFollow(float delay)
    {
        yield return new WaitForSeconds(delay);
        _isFollow = true;
        ShowAct();
    }

    public void HideAct()
    {
        imgBubble.rectTransform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(FinishHide);
    }

    void FinishHide()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowAct(float delay = 0)
    {
        this.gameObject.SetActive(true);
        imgBubble.gameObject.SetActive(true);
        // Killing the image's tweens stops a running HideAct, so its completion cannot deactivate
        // a bubble that has just been shown again. The delay applies only to the scale-in, not to
        // activation.
        imgBubble.rectTransform.DOKill();
        imgBubble.rectTransform.localScale = Vector3.zero;
        imgBubble.rectTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(delay);
    }
}
