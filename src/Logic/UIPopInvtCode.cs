/*
 * Popup for entering a code. Awake wires both close controls to remove this popup's canvas node,
 * fills four labels with localised text and makes confirm submit the entered code. On render, the
 * shared back button is closed. Submitting with an empty field shows a localised tip for two
 * seconds instead of sending.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIPopInvtCode : UIScriptBase
{
    public Text codeText;
    public SingleUIResponse confirm;
    public SingleUIResponse close;
    public SingleUIResponse closeBtn;
    public Text codeTittle;
    public Text codeTip;
    public Text inputCodeHelper;

    public Text confirmTxt;

    protected override void Awake()
    {
        // closeBtn uses ResetEvent while close uses AddEvent; both end up removing the PopInvtCode
        // node on click.
        closeBtn.ResetEvent(delegate
        {
            LuaCavManager.PopCavNode(UIRootType.PopInvtCode);
        },  EventTriggerType.PointerClick);

        close.AddEvent(delegate
        {
            LuaCavManager.PopCavNode(UIRootType.PopInvtCode);
        },  EventTriggerType.PointerClick);

        confirmTxt.text = GetLangConstant(LanguageConstantType.btn_confirm);
        inputCodeHelper.text= GetLangConstant(LanguageConstantType.tip_code_input);
        codeTip.text= GetLangConstant(LanguageConstantType.tip_invt_code);
        codeTittle.text= GetLangConstant(LanguageConstantType.tip_gift_code);

        confirm.AddEvent(SubmitToSrv, EventTriggerType.PointerClick);

        // The base Awake runs last, after every handler and label is set.
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        GameManager.PopWin.CloseBackBtn();
        base.ImplentOnRender();
    }

    private void SubmitToSrv()
    {
        // Empty or null text never reaches the server message.
        if(string.IsNullOrEmpty(codeText.text))
        {
            GameManager.DynamicWin.ShowTips(ExtensionFunction.GetLanguage("10079"), 2f);
        }
        else
        {
            Message_SystemActivity.SendInvtCodeMessage(codeText.text);
        }
    }
}
