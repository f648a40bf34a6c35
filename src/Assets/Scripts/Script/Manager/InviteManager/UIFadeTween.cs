/*
 * Fades and tweens a UI element with DOTween. Close and delete animations fade every listed Text
 * and Image to alpha 0 while scaling or sliding Target, and the open animation grows Target from
 * zero scale. Init returns Target to its starting position, full alpha and unit scale, so the
 * element can be reused after a tween. The starting position is captured in Start.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIFadeTween : MonoBehaviour
{
    public GameObject Target;
    public List<Text> Txts = new List<Text>();
    public List<Image> Imgs = new List<Image>();
    
    private Vector3 initPos = Vector3.zero;
    
    private void Start()
    {
        // This position is the one Init restores. It is taken in Start, so Init before Start would
        // move Target to the origin.
        initPos = Target.transform.localPosition;
    }

    /// <summary>
    /// Sets alpha back to 1 on every non-null text and image while keeping their colours, and
    /// resets scale to one.
    /// </summary>
    public void Init()
    {
        Target.transform.localPosition = initPos;
        for (int i = 0; i < Txts.Count; i++)
        {
            if (Txts[i] == null)
            {
                continue;
            }

            var oldColor = Txts[i].color;
            Txts[i].color = new Color(oldColor.r, oldColor.g, oldColor.b, 1);
        } 
        for (int i = 0; i < Imgs.Count; i++)
        {
            if (Imgs[i] == null)
            {
                continue;
            }

            var oldColor = Imgs[i].color;
            Imgs[i].color = new Color(oldColor.r, oldColor.g, oldColor.b, 1);
        }
        
        Target.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Fades to 0 over duration and returns the scale tween so callers can chain on its completion.
    /// </summary>
    public Tween DoCloseFade(Vector3 movePos, Vector3 scaleValue, float duration)
    {
        DoFade(duration, 0f);
        return Target.transform.DOScale(scaleValue, duration);
    }

    /// <summary>
    /// Scale is forced to zero first, so the element always grows from nothing, by default over 0.3
    /// seconds.
    /// </summary>
    public Tween DoOpenTween(float duration = 0.3f)
    {
        Target.transform.localScale = Vector3.zero;
        return Target.transform.DOScale(Vector3.one, duration);
    }

    /// <summary>
    /// Returns null when Target is gone. Otherwise it fades out while sliding Target to posX along
    /// local X.
    /// </summary>
    public Tweener DoDelTween(float posX, float duration)
    {
        if (!Target)
        {
            return null;
        }
        DoFade(duration, 0f);
        return Target.transform.DOLocalMoveX(posX, duration);
    }


    /// <summary>
    /// After the delay, Target is deactivated and the layout element, if any, is set to ignore
    /// layout so siblings can close the gap. The GameObject is destroyed 0.1 seconds later.
    /// </summary>
    private IEnumerator destroyGO(float duration)
    {
        yield return new WaitForSeconds(duration);

        LayoutElement element = GetComponent<LayoutElement>();

        Target.SetActive(false);
        if(element)
        {
            element.ignoreLayout = true;
        }

        Destroy(gameObject, 0.1f);
    }


    private void DoFade(float time, float endValue)
    {
        if (Imgs!=null)
        {
            for (int i = 0; i < Imgs.Count; i++)
            {
                if (Imgs[i]!=null && Imgs[i])
                {
                    Imgs[i].DOFade(endValue, time);
                }
            }
        }

        if (Txts!=null)
        {
            for (int i = 0; i < Txts.Count; i++)
            {
                if (Txts[i] != null && Txts[i])
                {
                    Txts[i].DOFade(endValue, time);
                }
            }
        } 
    }
}
