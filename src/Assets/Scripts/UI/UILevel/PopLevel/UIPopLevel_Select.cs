/*
 * One module of the level popup that shows one of two contents, chosen by the boolean popup
 * parameter. When it is true, it shows the chapter treasure: how many more S ratings are needed,
 * the reward icons and the levels not yet rated S. When it is false, it shows region unlocking:
 * unfinished chapters, how many stars are still missing, and either an ask-friends button or a
 * limit notice. `Initialize` wires the buttons once, guarded by `mInit`, and `OnImplent` refreshes
 * the contents on each display.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPopLevel_Select : UIScriptModule
{
    public GameObject treasureContentGo;
    public GameObject friendContentGo;
    public Text regionNeedStar;
    public SingleUIResponse friendAskBtn; 
    public GameObject friendLimitGo;
    public Text friendLimitTxt;
    public Text friendAskTxt;
    public UIChapterItemSimple[] chapterArr;
    public Text lbBtnFriend;
    public SingleUIResponse btnFriendConfirm;
	public Text treasureNeedEvaS;
    public Text lbBtnTreasure;
    public SingleUIResponse btnTreasureConfirm;
    public uGUICommonIcon[] rewardArr;
    public UILevelItemSimple[] levelArr;
    public SingleUIResponse	 closeBtn;
    public Text needLevelTxt;

    public Text tittle;

    protected override void Initialize(UIScriptBase script)
    {
        if (mInit) return;
        mInit = true;
        lbBtnFriend.text = GetLangConstant(LanguageConstantType.btn_confirm);
        lbBtnTreasure.text = GetLangConstant(LanguageConstantType.btn_confirm);
        closeBtn.AddEvent( ()=>{ LuaCavManager.PopCavNode(UIRootType.PopLevel);}  );
        // Both confirm buttons pop canvas node 1, whereas the close button pops by the `PopLevel`
        // root type.
        btnFriendConfirm.AddEvent(() =>{LuaCavManager.PopCavNode(1);});
        btnTreasureConfirm.AddEvent(() => { LuaCavManager.PopCavNode(1); });
        needLevelTxt.text = GetLangConstant(LanguageConstantType.tip_get_level_star);
        friendLimitTxt.text = GetLangConstant(LanguageConstantType.tip_friend_help_limit);
        friendAskTxt.text = GetLangConstant(LanguageConstantType.tip_ask_friend_help);
        // Asking friends first sends the unlock message, and its callback then switches the popup
        // to module 1.
        friendAskBtn.AddEvent( () =>{ Message_Level.SendFriendLevelUnlockMessage( ()=>{ script.OnModuleToggle(1); } ) ;});
        base.Awake();
    }

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
        // The popup parameter must be a boxed bool. True selects the treasure content and false
        // selects the friend/unlock content.
        var para = (bool) script.GetPara();
        uGUIPlayTool.ToggleVisible(treasureContentGo, para);
        uGUIPlayTool.ToggleVisible(friendContentGo, !para);
        LevelInfoController lic = LevelInfoController.Instance;
        if (para)
        {
            tittle.text = GetLangConstant(LanguageConstantType.tip_level_treasure);
            string moveText = GetLangConstant(LanguageConstantType.tip_level_treasure_remaind);
			int cfgEvaS = lic.curChapter.chapterData.rewardRankSCount;
			// The number shown is the configured S count minus the S ratings already earned. For
			// example, 10 required and 7 earned displays 3.
			treasureNeedEvaS.text = BpUtil.ReplaceRichText( string.Format(moveText,cfgEvaS - lic.curChapter.evaSCount ));
            List<RewardLocalBase> rwds = lic.curChapter.chapterData.collection.GetRwdList();
			// `rewardArr` and `levelArr` must be at least as long as their lists, because every
			// entry is written by index.
			uGUIPlayTool.ToggleUnityComponent(rewardArr, 0, rwds.Count);
            for(int i = 0 ; i < rwds.Count;i++)
            {
				RewardLocalBase rwd = rwds[i];
                rewardArr[i].ShowIcon(rwd);
            }

            List<LevelInfo> levels = lic.curChapter.GetNotSLevelList();
			uGUIPlayTool.ToggleUnityComponent(levelArr, 0, levels.Count);

            for(int i = 0 ; i < levels.Count ; i ++)
            {
				LevelInfo lvl = levels[i];
                levelArr[i].InitWithLevelPointIndex(lvl.levelIndex);
            }
        }
        else
        {
			List<ChapterInfo> lastChapters = lic.GetUnfullChapter();
			uGUIPlayTool.ToggleUnityComponent(chapterArr, 0, lastChapters.Count );
            for (int i = 0; i < lastChapters.Count; i++)
            {
                chapterArr[i].InitWithChapterInfo(lastChapters[i]);
            }
            string moveText2 = GetLangConstant(LanguageConstantType.tip_level_unlock_remaind);
            DataLevelRegion region = lic.curChapter.regionData;
            // The stars still needed are the region requirement minus the player's total. For
            // example, 30 - 24 gives 6.
            string moveText21 = string.Format(moveText2, region.regionLevelStar - lic.totalStar);
            regionNeedStar.text = BpUtil.ReplaceRichText(moveText21);
            // Once the number of helpers reaches the region's friend-star allowance, the ask
            // button is hidden and the limit notice is shown.
            bool limitAsk = lic.PlayerHelpedNum >= region.regionFriendStar;
            uGUIPlayTool.ToggleVisible(friendAskBtn,!limitAsk);
            tittle.text = GetLangConstant(LanguageConstantType.tip_star_request);
            uGUIPlayTool.ToggleVisible(friendLimitGo, limitAsk);
        }
		
    }
}
