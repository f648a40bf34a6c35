/*
 * Customer-service popup: on render it hides the pop-window back button and binds every Close
 * button to pop one Lua canvas node; the call button asks BpBridge to open customer service and
 * then pops the same way.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomerServiceView : UIScriptBase
{
    public SingleUIResponse[] Close;
    public SingleUIResponse CallBtn;
    protected override void ImplentOnRender()
    {
        GameManager.PopWin.CloseBackBtn();
        for (var i = 0; i < Close.Length; i++)
        {
            Close[i].ResetEvent(delegate()
            {
                LuaCavManager.PopCavNode(1);
            });
        }
        
        CallBtn.ResetEvent(GotoCall);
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

    void GotoCall()
    {
        BpBridge.getInstance().CallCustomerService();
        LuaCavManager.PopCavNode(1);
    }
}
