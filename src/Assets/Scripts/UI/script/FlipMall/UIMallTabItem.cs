/*
 * A single mall tab. Initialize binds the inactive object's button to the mall's tab callback with
 * this tab's good type and sets both labels from that type. ToggleStatus then swaps between the
 * inactive and active objects.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMallTabItem : UIScriptItem {
    public Text inTxt;
    public Text AcTxt;
    public GameObject inGo;
    public GameObject acGo;

    private SingleUIResponse inBtn;

    public void Initialize(MallGoodType gdType, UnityAction<MallGoodType> mallAction)
    {
        inBtn = inGo.GetComponent<SingleUIResponse>();
        inBtn.AddArgEvent(mallAction, gdType);

        // Types not listed here keep their existing label text.
        switch (gdType)
        {
            case MallGoodType.Avatar:
                inTxt.text = GetLangConstant("tip_mall_av");
                AcTxt.text = GetLangConstant("tip_mall_av");
                break;
            case MallGoodType.Core:
                inTxt.text = GetLangConstant("tip_mall_core");
                AcTxt.text = GetLangConstant("tip_mall_core");
                break;
            case MallGoodType.Rabbit:
                inTxt.text = GetLangConstant("tip_mall_rabbit");
                AcTxt.text = GetLangConstant("tip_mall_rabbit");
                break;
            case MallGoodType.Suggest:
                inTxt.text = GetLangConstant("tip_mall_hot");
                AcTxt.text = GetLangConstant("tip_mall_hot");
                break;
        }

        inBtn.AddArgEvent(mallAction, gdType);
    }

    /// <summary>
    /// active or inactive
    /// </summary>
    public void ToggleStatus(bool isAc)
    {
        // Only inGo carries the button, so the active tab's button is hidden and cannot be
        // clicked.
        inGo.SetActive(!isAc);
        acGo.SetActive(isAc);
    }    
}
