/*
 * A rabbit speech bubble. SetImgTips picks a localized line by Count, and if the bubble is hidden
 * it chooses a random background color, shows the bubble and schedules fades. The text fades out
 * after the given duration. The background always fades after 5 seconds, and the bubble
 * deactivates when that fade completes. A coroutine separately fades the outline over 0.5 s after
 * a 4.5 s wait. If SetImgTips is called while the bubble is visible, only the text changes and the
 * coroutine restarts, which resets both fades to their defaults.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RabbitDialogShow : MonoBehaviour
{
    public Text Tips;
    public Image BgColorImage;
    public OutlineBP BgImage;
    float secend;
    Coroutine coroutine;
    /// <summary>
    /// Once SetImgTips sets this, it stays true; nothing here clears it, so every later outline run
    /// also resets the fades.
    /// </summary>
    bool needKill;            // 需要中断 immdiately
    float Textwidth = 420f;
    // Use this for initialization
    void Start()
    {
        if (!Tips)
        {
            Tips = GetComponent<Text>();
        }
    }

    void SetTips(float duration = 5)
    {
        Tips.DOKill();
        // A zero-length fade snaps the text to full opacity before the delayed fade-out is
        // scheduled, because DOKill leaves the alpha wherever it stopped.
        Tips.DOFade(1f, 0f);
        Tips.DOFade(0f, .5f).SetDelay(duration).OnComplete(() =>
        {
            this.Tips.text = string.Empty;
        });
    }

    void SetBg(float duration)
    {
        ResetBG(5);

        this.gameObject.Visible(true);
        ExtensionFunction.StopCor(coroutine, this);
        coroutine = StartCoroutine(SetOutline());
    }

    void ResetBG(float duration = 5)
    {
        BgImage.enabled = true;
        BgColorImage.DOKill();
        BgColorImage.SetFade(1);
        BgImage.effectColor = BgImage.effectColor.SetFade(1);
        BgColorImage.DOFade(0f, .5f).SetDelay(duration).OnComplete(() =>
         {
             // Deactivating the object after the fade makes the next SetImgTips take the
             // fresh-show branch.
             this.gameObject.SetActive(false);
         });
    }

    IEnumerator SetOutline()
    {
        if (needKill)
        {
            // The coroutine waits one frame, then restarts the text and background fades with
            // their 5-second defaults.
            yield return null;
            SetTips();
            ResetBG();
        }
        float alpha = 1f;
        yield return new WaitForSeconds(4.5f);
        // Five steps of 0.2 at 0.1 s intervals take the outline alpha from 1 to about 0.
        for (int i = 0; i < 5; i++)
        {
            alpha -= .2f;
            BgImage.effectColor = BgImage.effectColor.SetFade(alpha);
            yield return new WaitForSeconds(.1f);
        }
    }

    public void SetImgTips(int Count = 1, float duration = 5f)
    {
        Tips.text = GetDialog(Count);
        if (!gameObject.activeSelf)
        {
            BgColorImage.color = GetColor();
            SetBg(duration);
            SetTips(duration);
        }
        else
        {
            if (gameObject.activeSelf)
            {
                needKill = true;
                ExtensionFunction.StopCor(coroutine, this);
                coroutine = StartCoroutine(SetOutline());
            }
        }

    }

    string GetDialog(int Count)
    {
        string tempstr = string.Empty;
        // Counts other than 1 and 6 to 10 give an empty string.
        switch (Count)
        {
            case 1:
                // The int overload of Random.Range excludes the maximum, so keys run from
                // rabbit_dialog_1 to rabbit_dialog_338.
                tempstr = ("rabbit_dialog_" + UnityEngine.Random.Range(1,339)).GetLanguage();
                break;
            case 6:
                tempstr = "rabbit_limitdialog_1".GetLanguage();
                break;
            case 7:
                tempstr = "rabbit_limitdialog_2".GetLanguage();
                break;
            case 8:
                tempstr = "rabbit_limitdialog_3".GetLanguage();
                break;
            case 9:
                tempstr = "rabbit_limitdialog_4".GetLanguage();
                break;
            case 10:
                tempstr = "rabbit_limitdialog_5".GetLanguage();
                break;

        }
        return tempstr;
    }
    Color GetColor()
    {
        Color[] tempcolor = new Color[9] { new Color(0.2f,0.737254917f,0.909803939f,1f), new Color(0.760784328f, 0.564705908f, 0.756862748f, 1f),
            new Color(0.250980407f, 0.556862772f, 0.819607854f, 1f),new Color(0.98039216f,0.658823550f,0.180392161f,1f),new Color(0.423529416f,0.686274529f,0.780392170f,1f),new Color(0.858823538f,0.600000024f,0.678431392f,1f)
        ,new Color(0.564705908f,0.752941167f,0.639215588f,1f),new Color(0.996078432f,0.41568628f,0.443137258f,1f),new Color(0.921568632f,0.752941167f,0.46666667f,1f)
        };
        // Range(0,9) yields 0 to 8, which covers all nine colors.
        return tempcolor[UnityEngine.Random.Range(0,9)];
    }
}
