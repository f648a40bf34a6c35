/*
 * Shows the global quest panel with the quest level, a level progress bar and a fixed set of item
 * rows. On render it may read a panel type from its parameter into QuestManager, which the rows
 * read in Init. It then fills the rows from the normal or the pause list, while the Race type
 * fills nothing here. Rows beyond the list length are hidden.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GlobalQuestView : UIScriptBase {
    public Transform main;
    public Text lvText;
    public UIMaskSlider progress;
    public GlobalQuestItem[] items;
    public Text title;
    public SingleUIResponse blackBg;
    [SerializeField] private SingleUIResponse back;


    protected QuestManager mgr {
        get { return QuestManager.Instance; }
    }

    protected override void Awake() {
        title.text = ExtensionFunction.GetLanguage("btn_mission");
        base.Awake();
    }

    protected override void ImplentOnRender() {
        if (back)
            back.ResetEvent(() => {
                LuaCavManager.PopCavNode(UIRootType.Quest, null);
            });

        // The parameter must be a boxed int because it is unboxed to int before the enum cast; a
        // null parameter keeps the type already stored.
        object useless = GetPara();
        if (useless != null) {
            mgr.currentGlobalQuestPanelType = (GlobalQuestPanelType)(int)useless;
            main.localPosition = Vector3.zero;
        }

        GameManager.PopWin.Close();
        BpBridge.getInstance().DlogUIEnterEvent("任务系统", string.Empty);
        BpBridge.getInstance().DlogCustomEvent("任务等级", mgr.GlobalQuestLv.ToString(), string.Empty, string.Empty);
        switch (mgr.currentGlobalQuestPanelType) {
            case GlobalQuestPanelType.Normal:
                blackBg.Visible(true);
                back.Visible(true);
                Normal();
                break;
            case GlobalQuestPanelType.Pause:
                // This 50-unit upward shift is added to the current position, which is reset to
                // zero only when a parameter arrives.
                main.localPosition += new Vector3(0, 50);
                blackBg.Visible(false);
                back.Visible(false);
                PausePanel();
                break;
            case GlobalQuestPanelType.Race:
                break;
        }
        base.ImplentOnRender();
    }

    protected override void OnUpdata(int param = 0) {
        base.OnUpdata(param);
    }

    protected override void CloseOnRender() {
        base.CloseOnRender();
    }

    /// <summary>
    /// Normal and pause differ only in which quest list they show.
    /// </summary>
    private void Normal() {
        SetLv(mgr.GetLvProgress(), mgr.GlobalQuestLv);
        List<GlobalQuestInfo> infos = mgr.GetGlobalQuestListNormal();
        SetItems(infos);
    }

    private void PausePanel() {
        SetLv(mgr.GetLvProgress(), mgr.GlobalQuestLv);
        List<GlobalQuestInfo> infos = mgr.GetGlobalQuestSkipList();
        SetItems(infos);
    }

    protected void SetLv(float value, int lv) {
        lvText.text = ExtensionFunction.GetLanguage("tip_level") + ":" + lv;
        progress.value = value;
    }

    /// <summary>
    /// With skip true, rows bypass the panel-type switch and show their final progress without
    /// animation.
    /// </summary>
    protected void SetItems(List<GlobalQuestInfo> infos, bool skip = false) {
        for (int i = 0; i < items.Length; i++) {
            if (i < infos.Count) {
                if (skip) {
                    items[i].InitNoAni(infos[i]);
                }
                else {
                    items[i].Init(infos[i], i, null);
                }
            }
            else {
                items[i].Visible(false);
            }
        }
    }

    protected void CloseItems() {
        for (int i = 0; i < items.Length; i++) {
            items[i].Visible(false);
        }
    }
}
