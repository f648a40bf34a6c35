/*
 * Drives one node of the core tree. Init binds a core, clears its glows and picks the action
 * button, and Start wires the button handlers once. Buying checks the player's balance before it
 * sends a purchase message. Upgrade and star-up pop the tree canvas, queue the core screen in the
 * matching mode and mark the core as chosen. The source button opens a guide for the core's chip
 * and records the core id on the game manager, which the tree view reads on a later render. The
 * tree view drives the glow methods during its lighting sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TooltipEventType = MessageInfoPopManager.ItemTooltipMessage.EventType;


public class CoreTreeItem : MonoBehaviour, IItems<NitroCoreInfo>
{
    /// <summary>
    /// Set by Init and read by every handler; only OnSourceBtn checks it for null.
    /// </summary>
    public NitroCoreInfo Info;

    //Target
    public Camera          Cmr2D;
    public Image         TargetBg;
    public Text        TargetText;

    public CoreTreeIcon icon;

    public SingleUIResponse   BuyBtn;
    public SingleUIResponse  SourceBtn;
    public SingleUIResponse UpgradeBtn;
    public SingleUIResponse  UpStarBtn;

    public GameObject MaxBtn;

    public SingleUIResponse ImgBtn;

    public GameObject GoldIcon;
    public GameObject DiamonIcon;
    public Material   GrayMaterial;
    public Text       Cost;

    public GameObject ConnectLineImg;

    /// <summary>
    /// 選取外圍發光光圈
    /// </summary>
    public GameObject EFXChoosen;
    /// <summary>
    /// 連線光芒
    /// </summary>
    public GameObject EFXConnectLine;


    public Text SourceStr;

    void Start()
    {
        SourceStr.text = ExtensionFunction.GetLanguage("tip_origin");
        BuyBtn.AddEvent(Buy, EventTriggerType.PointerDown);
        UpgradeBtn.AddEvent(GotoUpgrade, EventTriggerType.PointerDown);
        UpStarBtn.AddEvent(GotoUpstar, EventTriggerType.PointerDown);
        SourceBtn.AddEvent(OnSourceBtn, EventTriggerType.PointerDown);
        // OnImgBtn is the long-response action with a 0.1 second threshold, and the second
        // callback closes the shared info popup.
        ImgBtn.SetLongResponseEvt(0.1f, OnImgBtn, () =>
        {
            GameManager.DynamicWin.CloseInfoPopModule();
        });
    }

    void OnImgBtn()
    {
        GameManager.DynamicWin.ShowPopInfoModule(new CoreInfoPreview(Info.Id, transform));
    }

    void OnSourceBtn()
    {
        if (Info != null)
        {
            LuaCavManager.PushCavNode(UIRootType.PopGuide, Info.BaseInfo.coreChipId);
            // CoreTreeView reads this id when it renders again without a parameter after its first
            // render, and it reopens this guide.
            SingletonBase<GameManager>.getInstance().tmpChoosenCoreId = Info.Id;
        }
    }

    /// <summary>
    /// 在当前CoreView的状态下，自身核心是否处于装备中
    /// </summary>
    /// <param name="coreView"></param>
    /// <returns></returns>
    bool IsWear(CoreView coreView)
    {
        if (coreView == null)
        {
            return false;
        }
        // In the gold, energy and box treasure-space modes, the worn core is the one last used in
        // the treasure space, not the core's own worn flag.
        if (coreView.curTreasureSpaceType == TreasureSpaceType.Gold || coreView.curTreasureSpaceType == TreasureSpaceType.Energy || coreView.curTreasureSpaceType == TreasureSpaceType.Box)
        {
            if (SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().lastCoreId == Info.Id)
            {
                return true;
            }
        }
        else
        {
            if (Info.IsWearedCore)
            {
                return true;
            }
        }
        return false;
    }

    void GotoUpgrade()
    {
        // Pushing the core screen in upgrade mode runs as the callback of popping the tree canvas,
        // so it happens after the pop.
        LuaCavManager.PopCavNode(UIRootType.CoreTree, () =>
        {
            LuaCavManager.PushCavNode(UIRootType.Core, Info.Id, CoreViewType.OnUpgrade);
        });

        
        // The current canvas is refreshed only when Choosen returns false. When it returns true,
        // nothing more happens here, whether or not the core view reports the core as worn.
        bool choosen = NitroCoreInfoController.Instance.Choosen(Info);
        //选中导致的界面改变由强化处理（强化已激活状态下刷新当前界面，同时选中后也需要跳转）
        if (choosen)
        {
            if (IsWear((CoreView)LuaCavManager.Current.csharpScript))//如果当前有打开的核心界面
            {
                return;
            }
        }
        else//右侧未刷新的情况下，刷新树界面
        {
            LuaCavManager.RefreshCurrCanvas(0);
        }
    }
    void GotoUpstar()
    {
        // This follows the same flow as GotoUpgrade, but opens the core screen in star-up mode.
        LuaCavManager.PopCavNode(UIRootType.CoreTree, () =>
        {
            LuaCavManager.PushCavNode(UIRootType.Core, Info.Id, CoreViewType.OnUpstar);
        });

        bool choosen = NitroCoreInfoController.Instance.Choosen(Info);

        //选中导致的界面改变由升星处理（强化已激活状态下刷新当前界面，同时选中后也需要跳转）
        if (choosen)
        {
            if (IsWear((CoreView)LuaCavManager.Current.csharpScript))//如果当前有打开的核心界面
            {
                return;
            }
        }
        else//右侧未刷新的情况下，刷新树界面
        {
            LuaCavManager.RefreshCurrCanvas(0);
        }
    }

    public void Init(NitroCoreInfo info, int index, object[] objs)
    {
        // RestEF hides both glows first. Hiding does not read Info, so this can run before Info is
        // assigned.
        RestEF();
        // Every item shows its connecting line except the one at index 0 in its line.
        ConnectLineImg.Visible(index > 0);
        Info = info;
        icon.SetContent(info);
        SetBuyBtn();
        icon.SyncStarList(info.NowStar, info.MaxStarNum);
    }

    /// <summary>
    /// 显示外圈发光表现
    /// </summary>
    /// <param name="show"></param>
    public void ShowChoosenEFX(bool show)
    {
        // When showing, a core whose previous core is not owned also gets an unlock hint label
        // under it. A previousId of 0 skips this check.
        if (show && Info.BaseInfo.previousId != 0)
        {
            NitroCoreInfo tmpCoreInfo = NitroCoreInfoController.Instance.GetCoreInfo(Info.BaseInfo.previousId);
            if (!tmpCoreInfo.IsHas)
            {
                TargetBg.Visible(true);
                TargetBg.transform.localPosition = new Vector3(0, -60, 0);
                TargetText.text = ExtensionFunction.GetLanguage("tip_core_unlock");
                // The background is resized at the end of the frame, so the label's updated size
                // can be read.
                UnlockTarget();
            }
        }
        EFXChoosen.Visible(show);
    }

    /// <summary>
    /// 显示连线光芒效果
    /// </summary>
    /// <param name="show"></param>
    public void ShowConnectLineEFX(bool show)
    {
        EFXConnectLine.Visible(show);
    }

    void RestEF()
    {
        ShowChoosenEFX(false);
        ShowConnectLineEFX(false);
    }

    void SetBuyBtn()
    {
        //前置Core
        NitroCoreInfo previousCoreInfo = NitroCoreInfoController.Instance.GetPreviousCoreInfo(Info.Id);
        // An owned core shows exactly one of upgrade, star-up or max, in that priority. For
        // example, a core at max level but not max star shows star-up. An unowned core shows buy,
        // with the gold or the diamond cost.
        if (Info.IsHas)
        {

            BuyBtn.Visible(false);
            if (!Info.IsMaxLevel)
            {
                UpgradeBtn.Visible(true);
                UpStarBtn.Visible(false);
                MaxBtn.Visible(false);
            }
            else if (!Info.IsMaxStar)
            {
                UpgradeBtn.Visible(false);
                UpStarBtn.Visible(true);
                MaxBtn.Visible(false);
            }
            else
            {
                UpgradeBtn.Visible(false);
                UpStarBtn.Visible(false);
                MaxBtn.Visible(true);
            }
        }

        else
        {
            bool isGold = Info.BuyType == CoreBuyType.Gold;
            if (!Info.IsHas)
            {
                BuyBtn.Visible(true);
                GoldIcon.Visible(isGold);
                DiamonIcon.Visible(!isGold);
                Cost.text = isGold ? Info.BaseInfo.goldCost.ToString() : Info.BaseInfo.diamonCost.ToString();
            }
        }
    }

    void UnlockTarget()
    {
        StartCoroutine(Wait(50));
    }

    IEnumerator Wait(float difference)
    {
        yield return new WaitForEndOfFrame();
        BgFitter(difference);
    }

    void BgFitter(float difference)
    {
        // The background width becomes the label width plus difference, and its height is kept.
        // For example, a label 120 wide with difference 50 gives a width of 170.
        TargetBg.rectTransform.sizeDelta = new Vector2(TargetText.rectTransform.sizeDelta.x + difference, TargetBg.rectTransform.sizeDelta.y);
    }

    void Buy()
    {
        bool isGold = Info.BuyType == CoreBuyType.Gold;
        int cost = isGold ? Info.BaseInfo.goldCost : Info.BaseInfo.diamonCost;
        // The purchase message is sent only when the balance of the matching resource covers the
        // cost. Otherwise nothing happens here.
        if (ResourceManager.HaveEnoughRes(isGold ? ResType.Gold : ResType.Diamon, cost))
        {
            Message_Core.SendBuyCore(Info.Id);
        }
    }
}
