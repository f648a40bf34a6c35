/*
 * Fills a reward icon cell from a RewardLocalBase. ShowIcon loads the icon, frame and background
 * images, writes the amount with a prefix chosen by reward type, resolves name and description
 * through ConfigDataModel, and wires a long-press preview. Init is the IItems entry point: it
 * calls ShowIcon, then reads an optional bool in obj[0] to decide whether the diamond effect
 * shows. Optional parts are null-checked first, while LvText, _icon and, in the numeric overload,
 * _rewardTxt are used directly. The diamond effect is created under the icon when first shown and
 * then reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class uGUICommonIcon : MonoBehaviour, IItems<RewardLocalBase>
{
    public Image _icon ;
    public Image _frame ;
    public Image _bg;
    public Text _rewardTxt;
    public Text name;
    public Text LvText;
    public Text SkillDec;
    public Text equipLv;
    public GameObject coreStarGo;
    public Image avatarStarImg;
    public GameObject doubleGold;

    public UIPreview clickCollider;
    public GameObject diamondEfx;

    private static UnityEngine.Events.UnityAction rl;

    public void ShowDiamondEfx(bool open)
    {
        // Hiding returns before any load, so the effect prefab is instantiated only when it is
        // first asked to show.
        if (!open)
        {
            diamondEfx.Visible(false);
            return;
        }
        if (diamondEfx)
        {
            diamondEfx.Visible(true);
        }
        else
        {
            diamondEfx = uGUIPlayTool.LoadPrefab("iArts/Effect", "Effect_goumaibaoshi", _icon.transform);
            diamondEfx.Visible(true);
        }
    }

    public void ShowIcon(RewardLocalBase rewardLocalBase)
    {
        uGUIPlayTool.LoadTextruePrefab(rewardLocalBase.iconPath, _icon, true);
        if (_frame)
        {
            uGUIPlayTool.LoadTextruePrefab(rewardLocalBase.framePath, _frame, true);
        }
        if (_bg)
        {
            uGUIPlayTool.LoadTextruePrefab(rewardLocalBase.bgPath, _bg, true);
        }
        if (_rewardTxt)
        {
            // Virtual rewards show "+5" for 5, or "-3" for -3 because ToString supplies the sign.
            // Every other type shows "x5". Visibility is off only for the Equip and EquipSplit
            // types.
            if (rewardLocalBase.type == BpRewardType.VirtualReward) 
            {
                if (rewardLocalBase.needNum >= 0)
                {
                    uGUIPlayTool.ToggleVisible(_rewardTxt, rewardLocalBase.type != BpRewardType.EquipSplit && rewardLocalBase.type != BpRewardType.Equip);
                    _rewardTxt.text = "+" + rewardLocalBase.needNum.ToString();
                }
                else 
                {
                    uGUIPlayTool.ToggleVisible(_rewardTxt, rewardLocalBase.type != BpRewardType.EquipSplit && rewardLocalBase.type != BpRewardType.Equip);
                    _rewardTxt.text = rewardLocalBase.needNum.ToString();
                }
            }
            else 
            {
                uGUIPlayTool.ToggleVisible(_rewardTxt, rewardLocalBase.type != BpRewardType.EquipSplit && rewardLocalBase.type != BpRewardType.Equip);
                _rewardTxt.text = "x" + rewardLocalBase.needNum.ToString();
            }
        }
        if (name)
        {
            name.supportRichText = true;
            // namePath is a word id looked up in config; rich text is enabled before the replaced
            // text is assigned.
            name.text = BpUtil.ReplaceRichText(ConfigDataModel.getInstance().GetBpWordById(rewardLocalBase.namePath));
        }
        if (SkillDec)
        {
            SkillDec.text = ConfigDataModel.getInstance().GetBpWordById(rewardLocalBase.des);
        }
        if (doubleGold != null)
        {
            if (rewardLocalBase.isDouble)
            {
                doubleGold.SetActive(true);
            }
            else
            {
                doubleGold.SetActive(false);
            }
        }

        // Rebinds the long-press preview on every call, capturing this reward.
        SetRwdPreview(rewardLocalBase);
    }

    public void ShowLv(NitroCoreInfo info)
    {
        // Fills the localized level title with the core's NowStar value.
        LvText.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_2"), info.NowStar);
    }

    /// <summary>
    /// Uses a fixed frame path. withX chooses between "x12" and "12".
    /// </summary>
    public void ShowIcon(int resType, int resNum,bool withX)
    {
        uGUIPlayTool.LoadResPrefab(resType, _icon);
        if (_frame)
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/UI_Icon70x70_BG", _frame, true);
        }
        if(withX)
            _rewardTxt.text = "x" + resNum.ToString();
        else 
            _rewardTxt.text =  resNum.ToString();
    }

    public void Init(RewardLocalBase info, int index, object[] obj)
    {
        ShowIcon(info);
        // The effect shows only when obj[0] is the bool true and the reward is Diamond. A null
        // obj, a non-bool first item or any other reward type hides it.
        if(obj != null && obj[0] is bool)
        {
            if (info.type == BpRewardType.Diamond)
            {
                ShowDiamondEfx((bool)obj[0]);
            }
            else 
            {
                ShowDiamondEfx(false);
            }
        }
        else 
        {
            ShowDiamondEfx(false);
        }
    }

    public void ShowIconNum(RewardLocalBase info)
    {
        uGUIPlayTool.LoadTextruePrefab(info.iconPath, _icon, true);
        _rewardTxt.text = info.needNum.ToString();
        if(name)
        {
            name.text = BpUtil.ReplaceRichText(ConfigDataModel.getInstance().GetBpWordById(info.namePath));
        }
    }

    /// <summary>
    /// Each optional part shows only for its reward type: equipment level for Equip, star image for
    /// Avatar, core stars for NitroCore.
    /// </summary>
    public void SetIconType(BpRewardType rewardType, bool withNum, bool withName)
    {
        uGUIPlayTool.ToggleVisible(equipLv, rewardType == BpRewardType.Equip);
        uGUIPlayTool.ToggleVisible(avatarStarImg, rewardType == BpRewardType.Avatar);
        
        uGUIPlayTool.ToggleVisible(coreStarGo, rewardType == BpRewardType.NitroCore);

        uGUIPlayTool.ToggleVisible(name, withName);
        uGUIPlayTool.ToggleVisible(_rewardTxt, withNum);
    }

    public void SetRwdPreview(RewardLocalBase rwdInfo)
    {
        if (clickCollider)
        {
            clickCollider.SetLongResponseEvt(0,delegate
            {               
                // On press-and-hold, opens the info pop-up for this reward anchored at this
                // transform; the second delegate closes it on release.
                GameManager.DynamicWin.ShowPopInfoModule(rwdInfo, transform);                
            }, delegate
            {
                GameManager.DynamicWin.CloseInfoPopModule();
            });
        }
    }
}
