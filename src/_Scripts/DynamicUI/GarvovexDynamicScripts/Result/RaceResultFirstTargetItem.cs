/*
 * Shows an unfinished race target's number, either at once or by flying the item in along X for
 * 0.5 s and then counting the number up, after which the effect object is shown or hidden as
 * requested.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RaceResultFirstTargetItem : MonoBehaviour
{
    [SerializeField]
    public float endlessOffset;
    public Text normalText;
    public Text maxText;
    public Text MaxValueText;
    public Text timeText;
    public GameObject efx;
    public GameObject nameText;
    public UGUITools uguiTools;

    Sequence seq;
    /// <summary>
    /// Kept in a field because the ShowEfx callback reads it only when the number tween ends.
    /// </summary>
    bool showEfx;

    [SerializeField]
    private int numberTweenSpeed = 1;

    public void ShowNormal(int num, bool showEfx, bool ani = false) // 显示普通未完成的目标
    {
        this.showEfx = showEfx;
        if (ani)
        {
            FlyInAni(num);
        }
        else
        {
            Skip();
            normalText.text = num.ToString();
            efx.Visible(showEfx);
        }
    }


    void FlyInAni(int num)
    {
        uguiTools.FlyInX(0.5f).OnComplete(() =>
        {
            uGUIPlayTool.NumberTween(normalText, num, numberTweenSpeed, true, ShowEfx);
        });
    }

    void ShowEfx()
    {
        efx.Visible(showEfx);
    }

    void Skip()
    {
        if(seq!=null)
            seq.Kill();
    }
}
