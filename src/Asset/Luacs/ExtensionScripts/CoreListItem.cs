/*
 * One entry in the core list. Init binds a NitroCoreInfo to the widgets, greys out cores the
 * player does not own, and calls Refresh to apply the entry's click state and the worn marker.
 * Clicks go through NitroCoreInfoController.Choosen and the current CoreView. The race button then
 * sends a treasure-space core change or a wear request, or shows a tip for an unowned core. Which
 * core counts as worn depends on the view's treasure space type: in Gold, Energy and Box it is the
 * space's last core, otherwise the info's own worn flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CoreListItem : MonoBehaviour, IItems<NitroCoreInfo>
{
    public GameObject Hook;
    public LayoutElement Element;
    public Image CoreImg;
    public Image CoreFrame;
    public Image CoreBg;
    public Button CoreBtn;
    public SingleUIResponse btnRace;
    public Text Lv;
    public Material GrayMaterial;
    public NitroCoreInfo Info;
    void Start()
    {
        
    }
    public void Init(NitroCoreInfo info, int index, object[] objs)
    {
        Info = info;
        var coreIcon = info.BaseInfo.coreIcon;
        uGUIPlayTool.LoadTextruePrefab(coreIcon, CoreImg,true);

        var frame = info.IsHas ? "Frame/Core/core_frame_lv" : "Frame/Core/core_frame";
        uGUIPlayTool.LoadTextruePrefab(frame,CoreFrame,true);

        // A null material gives owned cores the default UI rendering, and unowned ones get the
        // gray material. The frame and background copy whatever the icon got.
        CoreImg.material = info.IsHas ? null : GrayMaterial;
        CoreFrame.material = CoreImg.material;
        CoreBg.material = CoreImg.material;

        Lv.Visible(info.IsHas);
        Lv.text = info.NowLevel.ToString();
        Refresh();
        CoreBtn.AddEvent((UnityAction)OnCoreClick);
        btnRace.AddEvent((UnityAction)OnBtnRaceClick);
    }

    void OnCoreClick()
    {
        // Choosen reports whether this core was already the chosen one. The cast below is
        // unchecked, unlike the one in Refresh, so it relies on the current canvas being a
        // CoreView.
        bool  isChoosen=NitroCoreInfoController.Instance.Choosen(Info);
        var view=(CoreView)LuaCavManager.Current.csharpScript;
        // A click on an already chosen core does nothing further, worn or not. Only an unchosen
        // core asks the view to update its selection.
        if (isChoosen)
        {
            if (IsWear(view))
            {
                return;
            }
        }
        else
        {
            view.ChooseCoreItem();
        }
    }
    void OnBtnRaceClick()
    {
        bool isChosen = NitroCoreInfoController.Instance.Choosen(Info);
        if (isChosen)
        {
            var view = (CoreView)LuaCavManager.Current.csharpScript;
            if (IsWear(view))
            {
                return;
            }

            if (Info.IsHas)
            {
                // In the three treasure space types, the change is sent with the base core id. In
                // any other type, a wear request goes out with the info's own Id.
                if (view.curTreasureSpaceType == TreasureSpaceType.Gold || view.curTreasureSpaceType == TreasureSpaceType.Energy||view.curTreasureSpaceType==TreasureSpaceType.Box)
                {
                    Message_Level.SendTreasureChangeCore(view.curTreasureSpaceType, Info.BaseInfo.coreId);
                }
                else
                {
                    Message_Core.SendNitroWearMessage(Info.Id);
                }
            }
            else
            {
                GameManager.getInstance().ShowUITip(ExtensionFunction.GetLanguage("10050"));  //核心还未获得
            }


        }
    }
    public void Boost()
    {
        // In the chosen layout the slot widens from 80 to 100 and the background is scaled by 1.2
        // and lifted 30 units; Rest undoes both.
        Element.preferredWidth = 100;
        CoreBg.transform.localScale=new Vector3(1.2f,1.2f,1);
        CoreBg.transform.localPosition=new  Vector3(0,30,0);
    }

    void Refresh()
    {
        CoreView view=null;
        if (LuaCavManager.Current.csharpScript is CoreView)
        {
            view = (CoreView)LuaCavManager.Current.csharpScript;
        }
        // None restores the normal layout and hides the button. Choosen enlarges the slot and
        // offers the button only for an owned core that is not already worn. Confirm hides the
        // button but leaves the layout as it is.
        switch (Info.State)
        {
            case CoreListClickType.None:
                Rest();
                btnRace.Visible(false);
                break;
            case CoreListClickType.Choosen:
                btnRace.Visible(!IsWear(view) && Info.IsHas);
                Boost();
                break;
            case CoreListClickType.Confirm:
                btnRace.Visible(false);
                break;
        }
        // view stays null when the current canvas is not a CoreView, and that case falls to the
        // else branch and uses the info's worn flag.
        if (view != null && (view.curTreasureSpaceType == TreasureSpaceType.Gold || view.curTreasureSpaceType == TreasureSpaceType.Energy||view.curTreasureSpaceType==TreasureSpaceType.Box))
        {
            if (TreasureSpaceManager.getInstance().GetTSInfo().lastCoreId == Info.BaseInfo.coreId)
            {
                Hook.Visible(true);
            }
            else
            {
                Hook.Visible(false);
            }
        }
        else
        {
            Hook.Visible(Info.IsWearedCore);
        }

    }

    public void Rest()
    {
        Element.preferredWidth = 80;
        CoreBg.transform.localScale = new Vector3(1f, 1f, 1f);
        CoreBg.transform.localPosition = Vector3.zero;
    }

    bool  IsWear(CoreView coreView)
    {
        // With no CoreView there is no treasure space type to check, so the core is treated as not
        // worn.
        if (coreView == null)
        {
            return false;
        }
        if (coreView.curTreasureSpaceType == TreasureSpaceType.Gold || coreView.curTreasureSpaceType == TreasureSpaceType.Energy || coreView.curTreasureSpaceType == TreasureSpaceType.Box)
        {
            if (TreasureSpaceManager.getInstance().GetTSInfo().lastCoreId == Info.Id)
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
}
