// The home screen's panel during the rookie guide (BackgroundView's
// first module); the guide shows its button when it points at the endless entry.
using UnityEngine;

public class BgAniPanel : UIScriptModule
{
    public GameObject guideBtn;

    public void ShowGuideBtn()
    {
        // Only shows it; nothing here hides it again.
        guideBtn.Visible(true);
    }
}
