/*
 * Static router that passes guide plans to two EventInstance handlers picked by casting a
 * GuideType to int. Callers queue plans with AddPlan or with the reward helpers, which wrap a
 * RewardLocalCollection, an equipment id or a core id in a LuaRewardInfo. FireAwakeEvent later
 * runs the first handler that has a queued plan, and FireRewardEvent asks the reward handler for
 * its next entry.
 */
using UnityEngine;

public static class DalsarexEventController
{
    /// <summary>
    /// Entries are found by (int)GuideType, so reordering this array sends plans to the wrong
    /// handler.
    /// </summary>
    private static EventInstance[] guideFolder = new EventInstance[] { new WndLinkInstance(), new RewardPopInstance() };

    public static void FireRewardEvent(object onRefresh)
    {
        // Given a callback object, the reward handler either passes it the next queued reward or,
        // when none is left, closes the reward popup.
        guideFolder[(int)GuideType.RewardPop].ProcessInstance(onRefresh);
    }

    public static void FireSystemOpenEvent()
    {
    }

	public static void AddPlan( GuideType type, object para ) 
    {
        // A window-link plan also records the target window on GameManager, which
        // GameHomeland.DoOpenTargetUI checks to fire the awake event; para must be a LinkWndPara
        // or the cast throws.
        if (type == GuideType.WinLink)
        {
            LinkWndPara linkForwardPara = (LinkWndPara)para;
            GameManager.isOpenTargetUI = true;
            GameManager.targetUI = linkForwardPara.wndType;
        }

		guideFolder[( int )type].AddPlan( para );
	}

	public static void FireAwakeEvent()
    {
        // The break means only the first handler with a pending plan runs per call, and window
        // links, at index 0, are checked before rewards.
        for (int i = 0; i < guideFolder.Length; i++)
        {
            if (guideFolder[i].HavePlan)
            {
                guideFolder[i].ProcessInstance();
				break;
            }
        }
	}

    public static void AddRewardInfoToPlan(RewardLocalCollection collection,LanguageConstantType langType)
    {
        LuaRewardInfo luaRewardInfo;
        luaRewardInfo = new LuaRewardInfo();
        luaRewardInfo.collection = collection;
        luaRewardInfo.type = RewardLuaType.Other;
        luaRewardInfo.tittle = SingletonBase<ConfigDataModel>.getInstance().GetBpWord(langType);
        AddPlan(GuideType.RewardPop, luaRewardInfo);
    }

    public static void AddRewardInfoToPlan(RewardLocalCollection collection, LanguageConstantType langType,object value)
    {
        LuaRewardInfo luaRewardInfo;
        luaRewardInfo = new LuaRewardInfo();
        luaRewardInfo.collection = collection;
        luaRewardInfo.type = RewardLuaType.Other;
        // The configured word is a format string that receives value at {0}; for example "Got {0}"
        // with 5 gives "Got 5".
        luaRewardInfo.tittle = string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWord(langType), value);
        AddPlan(GuideType.RewardPop, luaRewardInfo);
    }

    public static void AddRewardInfoToPlan(RewardLocalCollection collection, string title)
    {
        LuaRewardInfo luaRewardInfo;
        luaRewardInfo = new LuaRewardInfo();
        luaRewardInfo.collection = collection;
        luaRewardInfo.type = RewardLuaType.Other;
        luaRewardInfo.tittle = title;
        AddPlan(GuideType.RewardPop, luaRewardInfo);
    }

    public static void AddGvgRewardInfoToPlan(RewardLocalCollection collection, string title)
    {
        LuaRewardInfo luaRewardInfo;
        luaRewardInfo = new LuaRewardInfo();
        luaRewardInfo.collection = collection;
        luaRewardInfo.type = RewardLuaType.Other;
        luaRewardInfo.tittle = title;
        // Same as the string-title overload except that showLimit is set.
        luaRewardInfo.showLimit = true;
        AddPlan(GuideType.RewardPop, luaRewardInfo);
    }

    /// <summary>
    /// Equipment and core rewards carry only an id; collection and title stay unset.
    /// </summary>
    public static void AddEquipRewardInfoToPlan(int equipId)
    {
        LuaRewardInfo luaRewardInfo;
        luaRewardInfo = new LuaRewardInfo();
        luaRewardInfo.type = RewardLuaType.Equip;
        luaRewardInfo.equipId = equipId;
        AddPlan(GuideType.RewardPop, luaRewardInfo);
    }

    public static void AddCoreRewardInfoToPlan(int coreId)
    {
        LuaRewardInfo luaRewardInfo;
        luaRewardInfo = new LuaRewardInfo();
        luaRewardInfo.type = RewardLuaType.Core;
        luaRewardInfo.coreId = coreId;
        AddPlan(GuideType.RewardPop, luaRewardInfo);
    }
}
