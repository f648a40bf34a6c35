/*
 * Drives DOTween animations on one UI element. The Ready methods record the element's first-seen
 * local position and scale through Init, then put it into a start pose. FlyInX and BtnTween tween
 * it back from that pose, and Skip kills the tweens and restores the recorded values. Because Init
 * records only once, later Ready calls reuse the original pose, not the current one. StampAni does
 * not depend on the recorded state.
 */
using UnityEngine;
using DG.Tweening;

//UI动效
public class UGUITools : MonoBehaviour
{
    public RectTransform rectTrans;

	protected Vector3 originPos;
	protected Vector3 originScale;

	[HideInInspector]
	public RectTransform RectTrans
	{
		get
		{
			// Falls back to this object's own transform, cast to RectTransform, when no
			// RectTransform is assigned.
			if(!rectTrans)
			{
				rectTrans = transform as RectTransform;
			}
			return rectTrans;
		}
	}

	void Awake()
	{

	}

	private bool isInit;

	bool Init()
	{
		// Returns false on the call that records the pose and true on every later call.
		if(!isInit)
		{
			originPos = RectTrans.localPosition;
			// Reads the field directly; the RectTrans call on the previous line has already filled
			// it.
			originScale = rectTrans.localScale;
			isInit = true;
			return false;
		}
		else
		{
			return true;
		}
	}

	public void DoKill()
	{
		RectTrans.DOKill();
	}


	public void ReadyScale()
	{
		Init();
		// Pairs with BtnTween, which scales the element back up to one.
		RectTrans.localScale = Vector3.zero;
	}

	public void ReadyScaleX() //以X为轴缩放
	{
		Init();
	}

	public void ReadyScaleY() //以Y为轴缩放
	{
		Init();
		RectTrans.localScale = new Vector3(RectTrans.localScale.x, 0 ,RectTrans.localScale.z);
	}


    //offset 从右往左飞，-offset 从左往右飞
	public void ReadyX(float offset)
	{
		Init();
        RectTrans.localPosition = new Vector2(originPos.x + offset, originPos.y);
	}

	public void ReadyY()
	{
	}


	public Tweener FlyInX(float duration)
	{
		return RectTrans.DOLocalMoveX(originPos.x,duration).SetEase(Ease.OutBack);
	}

	public Tweener BtnTween()
	{
		return RectTrans.DOScale(Vector3.one, 0.2f);
	}

	public void Skip()
	{
		RectTrans.DOKill();
		RectTrans.localPosition = originPos;
		RectTrans.localScale = originScale;
	}

	//放大盖章子UI动画
	public Sequence StampAni(float delay = 0)
	{
		// Starts at ten times size, offset to (150, −200) and hidden. The element becomes visible
		// when the scale tween starts playing. Insert at 0 runs the move alongside the scale, and
		// PrependInterval delays the whole sequence by delay.
		RectTrans.localScale = new Vector3(10, 10, 0);
		RectTrans.localPosition = new Vector3(150, -200, 0);
		rectTrans.Visible(false);
		Sequence s = DOTween.Sequence();
		s.Append(RectTrans.DOScale(Vector3.one, 0.3f)
				.SetEase(Ease.Linear)
				.OnPlay(() => {
                    rectTrans.Visible(true);
                }));

		s.Insert(0,RectTrans.DOLocalMove(Vector3.zero, 0.3f).SetEase(Ease.OutBack));
		s.PrependInterval(delay);
		return s;
	}
}
