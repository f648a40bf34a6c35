/*
 * Sets one guide row: shows the unlocked or the locked node according to openStatus, writes the
 * same word into both route labels and sets the localized lock text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopGuide_Item : UIScriptItem
{
    public GameObject unlockGo;
    public GameObject lockGo;
    public Text route1;
    public Text route2;
    public Text unlockTxt;
    public SingleUIResponse response;
    
    public void SetContent(bool openStatus, string word)
    {
        uGUIPlayTool.ToggleVisible(this.unlockGo, openStatus);
        uGUIPlayTool.ToggleVisible(this.lockGo, !openStatus);
        this.route1.text = word;
        this.route2.text = word;
        this.unlockTxt.text = this.GetLangConstant(LanguageConstantType.btn_lock);
    }
}
