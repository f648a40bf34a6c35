/*
 * Key settings panel. On render it copies the live bindings into SetKeyManager's temporary array
 * and refreshes every row. The confirm button commits the temporary array before closing, while
 * the close button just closes, so the edits are overwritten on the next open.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine.Events;

public class SetKeysView : UIScriptBase
{
    public List<SetKeysItem> items = new List<SetKeysItem>();

    public Transform grid;


    public SingleUIResponse SetKeyBtn;
    public SingleUIResponse CloseBtn;


    protected override void Awake()
    {
        SetKeyBtn.AddEvent(() =>
        {
            SingletonBase<SetKeyManager>.getInstance().SetBtnKeyActual();

            LuaCavManager.PopCavNode(UIRootType.QQSetKey);
        }, UIEventType.Click);

        CloseBtn.AddEvent(() =>
        {
            LuaCavManager.PopCavNode(UIRootType.QQSetKey);
        }, UIEventType.Click);

        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        //初始化临时KeyCode value数据
        SingletonBase<SetKeyManager>.getInstance().InitTmpKeyCodeArr();

        //限制grid位置
        Vector3 tmp_grid_pos = grid.localPosition;
        // Only the grid's y and z are reset to 0 each time, so the list starts from the same
        // vertical position.
        grid.localPosition = new Vector3(tmp_grid_pos.x, 0, 0);

        RefreshItems();
        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        base.CloseOnRender();
    }

    protected override void OnUpdata(int param)
    {
        RefreshItems();

        base.OnUpdata(0);
    }

    void RefreshItems()
    {
        foreach (SetKeysItem item in items)
        {
            item.Init();
        }
    }
}
