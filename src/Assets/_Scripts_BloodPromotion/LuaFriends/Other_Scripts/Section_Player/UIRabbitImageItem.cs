/*
 * Fills one rabbit head cell: the head icon comes from the rabbit's config by id, with optional
 * level text. The SpawnBase overload also shows a marker when this is the rabbit the local player
 * races with.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兔子头像
/// </summary>
public class UIRabbitImageItem : UIScriptItem
{
	public Image icon;
    public Text text;
    public GameObject selectNode;

    public void SetContent(SpawnBase spInfo)
    {
        // spInfo.para is formatted into the localized level title, e.g. level 5 fills the title's
        // placeholder with 5.
        this.text.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_1"), spInfo.para);
        uGUIPlayTool.LoadTextruePrefab(ConfigDataModel.getInstance().GetRabbitBase(spInfo.id).rabbitHeadIcon, this.icon, true);

        // 选中本设备兔子头像显示
        if (GameManager._Player.GetOnRaceRabbitId() == spInfo.id)
        {
            this.selectNode.Visible(true);
        }
        else
        {
            this.selectNode.Visible(false);
        }
    }

    public void SetContent(int rabbitCode)
    {
        // This overload hides the level text entirely, while the two-argument one writes lv into
        // it.
        if (this.text)
        {
            this.text.gameObject.SetActive(false);
        }
        uGUIPlayTool.LoadTextruePrefab(ConfigDataModel.getInstance().GetRabbitBase(rabbitCode).rabbitHeadIcon, this.icon, true);
    }

    public void SetContent(int rabbitCode, int lv)
    {
        if (this.text)
        {
            this.text.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_1"), lv);
        }
        uGUIPlayTool.LoadTextruePrefab(ConfigDataModel.getInstance().GetRabbitBase(rabbitCode).rabbitHeadIcon, this.icon, true);
    }
}
