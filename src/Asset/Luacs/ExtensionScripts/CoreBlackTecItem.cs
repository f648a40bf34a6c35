/*
 * Shows the player's total core levels and stars against their maximums. It uses two progress
 * sliders, number labels, percentage bonus texts and max-reached icons, all read from
 * NitroCoreInfoController. Awake sets the localized captions once and does a first refresh. Each
 * later render calls RefreshPanel again, so the numbers follow the controller's current state.
 * RefreshPanel drives SliderChange for both bars and ends with MaxIconShow.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CoreBlackTecItem : UIScriptBase
{
    public Slider LevelSlider;
    public Slider StarSlider;
    public Text LevelSlidertText;
    public Text StarSliderText;
    public Text Title;
    public Text LevelNumText;
    public Text LevelPropertyText;
    public Text StarNumText;
    public Text StarPropertyText;
    public Text LevelText;
    public Text StarText;
    public Text TipText;
    public Text LevelSumText;
    public Text LevelNowPropertyText;
    public Text LevelMaxPropertyText;
    public Text StarSumText;
    public Text StarNowPropertyText;
    public Text StarMaxPropertyText;
    public GameObject MaxLevelIcon;
    public GameObject MaxStarIcon;
    List<NitroCoreInfo> info;

    /// <summary>
    /// Shorthand for the controller singleton; every value shown here is read through it on each
    /// refresh instead of being kept in this class.
    /// </summary>
    NitroCoreInfoController mg { get { return NitroCoreInfoController.Instance; } }

    protected override void Awake()
    {
        // Captions and values are filled before the base class Awake runs.
        InitItem();
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        RefreshPanel();
        base.ImplentOnRender();
    }
    protected override void CloseOnRender()
    {
        base.CloseOnRender();
    }
    protected override void OnUpdata(int param = 0)
    {
        base.OnUpdata(param);
    }
    void InitItem()
    {
        Title.text=ExtensionFunction.GetLanguage("tip_coreblackTittle");
        LevelNumText.text = ExtensionFunction.GetLanguage("tip_coreblack01");
        LevelPropertyText.text = ExtensionFunction.GetLanguage("tip_coreblack02");
        StarNumText.text = ExtensionFunction.GetLanguage("tip_coreblack03");
        StarPropertyText.text = ExtensionFunction.GetLanguage("tip_coreblack04");
        LevelText.text = ExtensionFunction.GetLanguage("tip_level");
        StarText.text = ExtensionFunction.GetLanguage("tip_coreblack05");
        TipText.text = ExtensionFunction.GetLanguage("tip_coreblack06");
        RefreshPanel();
    }
    void RefreshPanel()
    {
        info = mg.GetCoreListInfo();
        StarSliderText.text = mg.GetStarSum().ToString();
        LevelSlidertText.text = mg.GetLevelSum().ToString();
        SliderChange(mg.GetLevelSum(),mg.GetMaxLevelSum(),true);
        SliderChange(mg.GetStarSum(),mg.GetMaxStarSum(),false);
        // Stored values are divided by 100 to give a percentage, so a stored 250 shows as "2.5%".
        // All four keys must be in the dictionary, since the indexer throws KeyNotFoundException
        // for a missing key.
        LevelNowPropertyText.text = (mg.BlackTecDictionary[CoreBlackTecType.LevelPropertry]/100f).ToString()+"%";
        LevelMaxPropertyText.text = (mg.BlackTecDictionary[CoreBlackTecType.LevelMaxPropertry]/100f).ToString() + "%";
        StarNowPropertyText.text = (mg.BlackTecDictionary[CoreBlackTecType.StarPropertry]/100f).ToString() + "%";
        StarMaxPropertyText.text = (mg.BlackTecDictionary[CoreBlackTecType.StarMaxPropertry]/100f).ToString() + "%";
        LevelSumText.text = mg.GetLevelSum().ToString();
        StarSumText.text = mg.GetStarSum().ToString();
        MaxIconShow();
    }
    void SliderChange(int sum, int max, bool islevel)
    {
        if (islevel)
        {
            // The fill ratio is floored at 0.1 so a small total still shows some bar: a sum of 3
            // with a max of 50 gives 0.06 and is raised to 0.1, while 20 of 50 gives 0.4.
            LevelSlider.value = (float)sum / (float)max>0.1f?(float)sum/(float)max:0.1f;
        }
        else
        {
            StarSlider.value = (float)sum / (float)max>0.1f?(float)sum / (float)max:0.1f;
        }
    }
    void MaxIconShow()
    {
        // Each icon is shown only when its sum exactly equals its maximum.
        if (mg.GetLevelSum() == mg.GetMaxLevelSum())
        {
            MaxLevelIcon.Visible(true);
        }
        if (mg.GetStarSum() == mg.GetMaxStarSum())
        {
            MaxStarIcon.Visible(true);
        }
    }
}
