/*
 * A tabbed rule popup: each tab shows its matching panel, and opening or closing the popup toggles
 * a list of other objects the opposite way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 规则界面
/// </summary>
public class TabsRuleView : MonoBehaviour
{
    public SingleUIResponse close;// 关闭按钮
    public SingleUIResponse closeBtn;// 关闭按钮
    public UIToggleSelect[] tabs;// 标签
    public GameObject[] panels;// 标签对应的页面
    public List<GameObject> closeGoArr = new List<GameObject>();


    private void Awake()
    {
        if (this.close)
        {
            this.close.AddEvent((UnityAction)OnClose);
        }
        if (this.closeBtn)
        {
            this.closeBtn.AddEvent((UnityAction)OnClose);
        }
        for (int i = 0; i < this.tabs.Length; i++)
        {
            if (this.tabs[i])
            {
                // The index is copied on each pass so each tab's handler shows its own panel
                // instead of the final value of i.
                int index = i;
                this.tabs[i].ResetClickEvent((UnityAction)(() => { this.ShowPanel(index); }));
            }
        }
    }

    private void OnEnable()
    {

    }

    public void ShowPanel(int index)
    {
        // tabs is read with the panel index, so it needs at least as many entries as panels.
        for (int i = 0; i < this.panels.Length; ++i)
        {
            this.panels[i].Visible(index == i);
            this.tabs[i].HandClick(index == i, false);
        }
        this.Visible(true);
        this.CloseGo(true);
    }

    private void OnClose()
    {
        this.Visible(false);
        this.CloseGo(false);
    }

    public void CloseGo(bool close)
    {
        // Passing true hides every object in closeGoArr and false shows them again, so they stay
        // hidden while the popup is open.
        for(int i=0;i<closeGoArr.Count;i++)
        {
            closeGoArr[i].Visible(!close);
        }
    }
}
