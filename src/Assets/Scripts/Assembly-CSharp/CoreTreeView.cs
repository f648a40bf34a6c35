/*
 * Lays out the core tree as one line of items per tree type and animates a light path to the
 * chosen core. Each render or update rebuilds every line from the controller's per-type core list
 * through the item creator. The creator's callback resizes the background and restarts the
 * lighting coroutine. The chosen id comes from the render parameter. A render with no parameter
 * after the first one instead reopens the guide for the core id recorded on the game manager. The
 * lighting sequence clears the effects, waits, and then lights connectors and branch grids toward
 * the chosen core.
 */
using System.Collections;
using System.Collections.Generic;
using System.Timers;

using UnityEngine;
using UnityEngine.UI;

using Nitro;
using System;
using PathologicalGames;
using DG.Tweening;
using UnityEngine.Events;
using TooltipEventType = MessageInfoPopManager.ItemTooltipMessage.EventType;

public class CoreTreeView : UIScriptBase
{
    /// <summary>
    /// Grids[i] is the parent of the items for tmpTreeType[i]. Grids[0] supplies the base width in
    /// CountBgWidth.
    /// </summary>
    public List<Transform> Grids = new List<Transform>();

    public GameObject Prefab;

    public RectTransform BG;

    /// <summary>
    /// GetEFXList indexes this list by fixed positions, so the speed type needs at least six
    /// entries.
    /// </summary>
    public List<Transform> EFXGrid;


    /// <summary>
    /// 核心列表，列数用于生成ItemCreater，行数用于Grid查找偏移
    /// </summary>
    List<List<CoreTreeItem>> treeItems = new List<List<CoreTreeItem>>();

    /// <summary>
    /// 核心树对象，列数用于生成ItemCreater，行数用于Grid查找偏移
    /// </summary>
    List<CoreTreeType>         tmpTreeType = new List<CoreTreeType>() {
        CoreTreeType.Base,
        CoreTreeType.Survival,
        CoreTreeType.Resource,
        CoreTreeType.Speed,
    };

    /// <summary>
    /// Set from the render parameter. A render without a parameter keeps the previous value.
    /// </summary>
    private int _choosenId;
    private Coroutine EFXCoroutine;

    public CoreTreeView()
    {
        
    }

    private UnityAction tmpGuideAct;

    /// <summary>
    /// False until the first ImplentOnRender completes. It gates reopening the source guide on
    /// later renders that have no parameter.
    /// </summary>
    bool Init;

    protected override void Awake()
    {
        InitItems();
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        object arg = GetPara();

        if (arg != null)
        {
            // This is an unboxing cast, so the parameter must be a boxed int.
            _choosenId = (int)arg;
        }
        else
        {
            if (Init)
            {
                NitroCoreInfo tmpCoreInfo = NitroCoreInfoController.Instance.GetCoreInfo(SingletonBase<GameManager>.getInstance().tmpChoosenCoreId);
                LuaCavManager.PushCavNode(UIRootType.PopGuide, tmpCoreInfo.BaseInfo.coreChipId);
            }
        }

        Create();
        this.BG.localPosition = Vector3.zero;
        UI3dModelManager.GetInstance().InactiveAllGlobalModel();
        BpUtil.DoAction(tmpGuideAct);
        Init = true;
        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        GameManager.DynamicWin.CloseInfoPopModule();
        base.CloseOnRender();
    }

    protected override void OnUpdata(int param)
    {
        Create();
        base.OnUpdata(0);
    }

    void InitItems()
    {
        for (int i = 0; i < tmpTreeType.Count; i++)
        {
            // treeItems starts empty, so this condition holds at each index and gives one list per
            // tree type, four in all.
            if (i <= treeItems.Count)
            {
                treeItems.Add(new List<CoreTreeItem>());
            }
        }
    }

    void Create()
    {
        for (int i = 0; i < tmpTreeType.Count; i++)
        {
            List<NitroCoreInfo> itemList = NitroCoreInfoController.Instance.GetCoreTreeInfo(tmpTreeType[i]);

            // Each type has its own creator key, from "CoreTree0" to "CoreTree3", and CountBgWidth
            // is passed as the callback on every pass.
            SingletonBase<ItemsCreater>.getInstance().Create<CoreTreeItem, NitroCoreInfo>("CoreTree" + i, treeItems[i], itemList, Prefab, Grids[i], CountBgWidth, true, new object[0]);
        }
    }

    //計算背景圖長度，主要透過Grid長度
    private void CountBgWidth()
    {
        EFXShow();
        float width1 = GetWidth(Grids[0]);
        float width2 = 0F;

        for (int i = 1; i < Grids.Count; i++)
        {
            float tmpWidth = GetWidth(Grids[i]);
            if (width2 < tmpWidth)
            {
                width2 = tmpWidth;
            }
        }

        // For example, a first grid 800 wide and other grids of 600, 900 and 700 give 800 + 900 +
        // 200 = 1900.
        float targetWidth = width1 + width2 + 200;
        BG.sizeDelta = new Vector2(targetWidth, BG.rect.height);

    }

    float GetWidth(Transform trans)
    {
        // A grid that is not a RectTransform counts as zero width.
        RectTransform _rectTrans = trans as RectTransform;
        if (_rectTrans == null)
        {
            return 0f;
        }

        return _rectTrans.rect.width;
    }

    /// <summary>
    /// 显示选中框表现
    /// </summary>
    /// <param name="id"></param>
    /// <param name="show"></param>
    public void ShowChoosen(int id, bool show)
    {
        for (int i = 0; i < treeItems.Count; i++)
        {
            for (int j = 0; j < treeItems[i].Count; j++)
            {
                CoreTreeItem tmpCoreTreeItem = treeItems[i][j];
                // Every item with a matching id is updated, not only the first match.
                if (tmpCoreTreeItem.Info.Id == id)
                {
                    tmpCoreTreeItem.ShowChoosenEFX(show);
                }
            }
        }

    }

    /// <summary>
    /// 根据核心ID判断需要亮灯的EFXGrid
    /// </summary>
    /// <param name="id"></param>
    List<Transform> GetEFXList(int id)
    {
        List<Transform> tmpTransList = new List<Transform>();
        NitroCoreInfo tmpCoreInfo = NitroCoreInfoController.Instance.GetCoreInfo(id);
        // Base cores light no branch grids. Every other type lights grid 0 plus its own branch
        // grids.
        switch (tmpCoreInfo.BaseInfo.CoreType)
        {
            case CoreTreeType.Base:

                break;
            case CoreTreeType.Survival:
                tmpTransList.Add(EFXGrid[0]);
                tmpTransList.Add(EFXGrid[1]);
                tmpTransList.Add(EFXGrid[3]);
                break;
            case CoreTreeType.Resource:
                tmpTransList.Add(EFXGrid[0]);
                tmpTransList.Add(EFXGrid[4]);
                break;
            case CoreTreeType.Speed:
                tmpTransList.Add(EFXGrid[0]);
                tmpTransList.Add(EFXGrid[2]);
                tmpTransList.Add(EFXGrid[5]);
                break;
        }
        return tmpTransList;
    }

    /// <summary>
    /// 亮灯顺序，分叉畫線點亮
    /// </summary>
    void EFXShow()
    {
        // Any running sequence is stopped, so repeated callbacks restart the animation instead of
        // overlapping it.
        if (EFXCoroutine != null)
        {
            StopCoroutine(EFXCoroutine);
        }
        EFXCoroutine = StartCoroutine(WaitSecShow(GetEFXList(_choosenId), 0.08F));
    }

    IEnumerator WaitSecShow(List<Transform> grids, float interval)
    {
        RestEFX();
        // Lighting begins 0.25 seconds after the clear.
        yield return new WaitForSeconds(0.25f);
        ShowChoosen(_choosenId, true);
        if(treeItems[0][0].Info.Id != _choosenId)
        {
            for (int i = 1; i < treeItems[0].Count; i++)
            {
                treeItems[0][i].ShowConnectLineEFX(true);
                yield return new WaitForSeconds(interval * 5);
            }
        }


        for (int i = 0; i < grids.Count; i++)
        {
            Transform tmpGrid = grids[i];

            for (int j = 0; j < tmpGrid.childCount; j++)
            {
                // Each child of each branch grid turns on after a 0.08 second delay.
                yield return new WaitForSeconds(interval);
                tmpGrid.GetChild(j).Visible(true);
            }
        }

        for (int i = 0; i < treeItems.Count; i++)
        {
            for (int j = 0; j < treeItems[i].Count; j++)
            {
                if (_choosenId == treeItems[i][j].Info.Id)
                {
                    // In the chosen core's line, connectors from item 1 up to the chosen item
                    // light in order. For example, the chosen item at j = 3 lights items 1, 2 and
                    // 3.
                    for (int k = 1; k <= j; k++)
                    {
                        treeItems[i][k].ShowConnectLineEFX(true);
                        yield return new WaitForSeconds(interval * 5);
                    }
                }
            }
        }


    }

    /// <summary>
    /// 重置光圈
    /// </summary>
    void RestEFX()
    {
        // Only the glow of the item matching the current _choosenId is hidden here, along with
        // every child of every branch grid. Item connector glows are left as they are.
        ShowChoosen(_choosenId, false);
        for (int i = 0; i < EFXGrid.Count; i++)
        {
            Transform tmpGrid = EFXGrid[i];

            for (int j = 0; j < tmpGrid.childCount; j++)
            {
                tmpGrid.GetChild(j).Visible(false);
            }
        }

    }
}
