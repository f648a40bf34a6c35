/*
 * Runs the share panel. InitPanel resets it with a title, a line of text, the player's icon and a
 * downloaded background image, then shows the share buttons. The first InitPanel call records the
 * panel's anchored position and scale and wires the button handlers; later calls restore that
 * position and scale instead, because a share moves the panel to the anchor origin. A share hides
 * the buttons, moves the panel to that origin and sends the share through one of two bridges,
 * chosen by publisher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

using cn.sharesdk.unity3d;

public class ShareView : MonoBehaviour
{

    public Text Title;
    public Text Jest;
    public Text Tag;

    public Image CityImg;

    public GameObject ShareBtnPanel;

    public SingleUIResponse WechatCmuBtn;
    public SingleUIResponse WeiboBtn;
    public SingleUIResponse WechatBtn;
    public SingleUIResponse QQBtn;
    public SingleUIResponse FacebookBtn;

    public SingleUIResponse closeBg;

    public UIPlayerIconItem PlayerIcon;

    private Vector2 oriPos;
    private Vector2 oriScale;

    /// <summary>
    /// Guards the one-time setup in InitPanel, so handlers added with AddEvent are registered only
    /// once and the original layout is captured before any share moves it.
    /// </summary>
    private bool Inited =false;
    private Dictionary<int, GameObject> Rabbit2dDict = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> Core2dDict= new Dictionary<int, GameObject>();

    public void InitPanel(string title, string jest)
    {
        // All platform buttons are hidden first, and then only the WeChat Moments button is shown.
        RestBtn();
        ChangeToNormal();

        PlayerIcon.ShowMyIcon(GameManager._Player.PlayerIcon);

        RectTransform resultPanel = this.transform as RectTransform;
        if (Inited)
        {
            resultPanel.anchoredPosition = oriPos;
            resultPanel.localScale = oriScale;
        }
        else
        {
            oriPos = resultPanel.anchoredPosition;
            oriScale = resultPanel.localScale;

            InitBtnEvent();
            Inited = true;
        }

        ShowShareBtn(true);

        Title.text = title;
        Jest.text = jest;

        CloseAllImg();

        string url = string.Format(GlobalConstant.IMG_URL_SHARE_BG1);

        GetCityImg(url);

        StartCoroutine(WaitEndOfFrame(40f));
    }

    IEnumerator WaitEndOfFrame(float difference)
    {
        yield return new WaitForEndOfFrame();
        BgFitter(difference);
    }

    private void BgFitter(float difference)
    {
    }

    private void RestBtn()
    {
        WeiboBtn.Visible(false);
        WechatBtn.Visible(false);
        WechatCmuBtn.Visible(false);
        QQBtn.Visible(false);
        FacebookBtn.Visible(false);
    }

    private void ChangeTo9S()
    {
        FacebookBtn.Visible(true);
    }

    private void ChangeToNormal()
    {
        WechatCmuBtn.Visible(true);
    }

    private void InitBtnEvent()
    {
        //关闭
        closeBg.AddEvent(delegate
        {
            this.Visible(false);
        });

        // 分享
        WechatCmuBtn.AddEvent(delegate
        {
            DoShare(PlatformType.WeChatMoments);
        });
        WechatBtn.AddEvent(delegate
        {
            DoShare(PlatformType.WeChat);
        });
        WeiboBtn.AddEvent(delegate
        {
            DoShare(PlatformType.SinaWeibo);
        });
        QQBtn.AddEvent(delegate
        {
            DoShare(PlatformType.QQ);
        });
        FacebookBtn.AddEvent(DoShare9s);
    }

    private void CloseAllImg()
    {
        CloseAll(Rabbit2dDict);
        CloseAll(Core2dDict);
    }

    private void CloseAll(Dictionary<int, GameObject> dict)
    {
        foreach (var j in dict)
        {
            // Unity's bool conversion skips entries whose GameObject has been destroyed.
            if (j.Value)
                j.Value.SetActive(false);
        }
    }

    /// <summary>
    /// The image is cached under the share background folder by the URL's file name, and CityImg is
    /// made visible only when the download callback runs.
    /// </summary>
    private void GetCityImg(string url)
    {
        SingletonBase<WWWImageManager>.getInstance().DownloadImg(
                CityImg,
                url,
                GlobalConstant.SHARE_BG_FOLDER + url.GetFileName(),
                delegate
                {
                    CityImg.Visible( true);
                });
    }

    public void ShowShareBtn(bool onOff)
    {
        ShareBtnPanel.Visible(onOff);
    }

    public void DoShare(PlatformType type)
    {
        // The buttons are hidden and the panel moved to the anchor origin before the share call.
        // The QuaveLor publisher shares through BpBridge; any other publisher shares through
        // ShareBP.
        ShowShareBtn(false);
        ((RectTransform)this.transform).anchoredPosition = Vector2.zero;

        if (GameManager.publisher == Publisher.QuaveLor)
        {
            BpBridge.getInstance().ShareContent(type);
        }
        else
        {
            ShareBP.getInstance().SharePic(type);
        }
    }

    public void DoShare9s()
    {
        ShowShareBtn(false);

        ((RectTransform)this.transform).anchoredPosition = Vector2.zero;
    }
}
