/*
 * Shows one notice image in the notice carousel. The picture is downloaded into the notice picture
 * folder and stays transparent until the download callback resizes it to its native size and fades
 * it in. A go button appears only when the notice has a link type, and it jumps to that link's
 * destination.
 */
using NitroGameEngine.Util.Timer;
using UnityEngine;
using UnityEngine.UI;

public class ActivityNoticeImageItem : MonoBehaviour, IItems<ActivityNoticeInfo>
{
    public Image picture;
    public SingleUIResponse goBtn;

    public void Init(ActivityNoticeInfo info, int index, params object[] objs) {
        ExtensionFunction.Visible(picture, true);
        // Starts at zero alpha so nothing shows until the image arrives.
        ExtensionFunction.SetFade(picture, 0);
        SingletonBase<WWWImageManager>.getInstance().DownloadImg(picture, info.picUrl, GlobalConstant.NOTICE_PIC_FOLDER + ExtensionFunction.GetFileName(info.picUrl), delegate () {
            picture.SetNativeSize();
            ExtensionFunction.SetFade(picture, 1);
        });

        ExtensionFunction.Visible(goBtn, info.hasLinkType());
        // The origin info is built once, outside the click handler, and captured by the delegate.
        if (info.hasLinkType()) {
            ItemOriginArgInfo goInfo = new ItemOriginArgInfo(info.linkType);
            goBtn.AddEvent(delegate ()
            {
                SingletonBase<GameManager>.getInstance().GoToByItemFrom(goInfo);
            });
        }


    }

    /// <summary>
    /// Names the GameObject after its index, for example "0".
    /// </summary>
    public void Init(int index)
    {
        name = index.ToString();
    }
}
