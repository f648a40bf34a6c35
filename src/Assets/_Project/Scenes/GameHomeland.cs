/*
 * Controls the homeland scene and exposes its UI entry methods through the static Ghl property.
 * Awake publishes the instance, loads the base windows and initialises LuaCavManager for
 * Game_Homeland. Start disables GameManager.CurrEvent, then either runs first-login setup or,
 * after one second, loads the next rookie guide stage and re-enables CurrEvent. One frame later, a
 * pending window link recorded by DalsarexEventController.AddPlan is opened. Most On...Enter
 * methods either push a canvas node through LuaCavManager or send a request message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class GameHomeland : MonoBehaviour
{
    /// <summary>
    /// Reset to false in Awake; LoadNextGuideStageCoroutine waits on it.
    /// </summary>
    public bool tempInit = false;
    private static GameHomeland ghl;
    public static GameHomeland Ghl
    {
        get
        {
            return ghl;
        }
    }

	void Awake()
	{
        // Ghl is reassigned on every Awake, so it points to the most recently awakened instance.
        ghl = this;
        tempInit = false;
        GameManager.LoadBaseWin();
		LuaCavManager.Init(GameStateType.Game_Homeland);
	}

	void Start()
	{
		// CurrEvent stays off until LoadNextGuideStage turns it back on, and the first-login
		// branch does not call that method here.
		GameManager.CurrEvent.enabled = false;
        if(GameManager.FlagFirstLogin)
		{
			GameManager.AfterLogin();
            BpBridge.getInstance().DlogCustomEvent("成功进入游戏", string.Empty, string.Empty, string.Empty);
            // Cleared so that later entries to the homeland take the guide-stage path instead.
            GameManager.FlagFirstLogin = false;
        }
		else
		{
			StartCoroutine(LoadNextGuideStageCoroutine());
		}

		StartCoroutine(DoOpenTargetUI());
    }

    IEnumerator DoOpenTargetUI()
    {
        // Waits for the end of the frame, after Awake and Start have finished, before the pending
        // link is processed.
        yield return new WaitForEndOfFrame();

        if (GameManager.isOpenTargetUI)
        {
            // The flag is set by a WinLink plan, so the processed handler is WndLinkInstance,
            // which comes first in the controller's array.
            DalsarexEventController.FireAwakeEvent();
            GameManager.isOpenTargetUI = false;
            GameManager.targetUI = UIRootType.None;
            LuaCavManager.OnBGRefresh();
        }
    }

	IEnumerator LoadNextGuideStageCoroutine()
	{
		yield return new WaitForSeconds(1.0f);

		LoadNextGuideStage();

		// Keeps the coroutine alive until tempInit becomes true; no work follows the loop.
		while (!tempInit) 
		{
			yield return new WaitForEndOfFrame();
		}
	}

	public void LoadNextGuideStage()
	{
		// A guide stage loads only when no canvas is open and the game is in the homeland state.
		if (LuaCavManager.Current == null && GameManager.CurrState == GameStateType.Game_Homeland) 
		{
			RookieGuideManager.Instance.LoadNextGuideStage ();
		}

		GameManager.CurrEvent.enabled = true;
        BpBridge.getInstance().ShowReviewTip();
	}

    public void OnLevelEnter( int lvId = 0, UnityEngine.Events.UnityAction act = null )
    {
		Message_Level.SendLevelListOpenMessage( new object[] { lvId, act } );
	}

	public void OnTreasureMainEnter( bool flag = false ) {
		Message_Level.SendTreasureMain( flag );
	}

	public void OnPieceMainEnter( bool flag = false ) {
        // The pieces screen opens only after level 1010 is passed; otherwise the call does
        // nothing.
        if (!LevelInfoController.Instance.IsPassLevel(1010))
        {
            return;
        }
		Message_Level.SendPieceMain( flag , 0 );
	}

    public void OnPieceViewEnter(int rabbitId)
    {
        Message_Level.SendPieceMain( false, rabbitId);
    }

    /// <summary>
    /// Opens the rabbit screen for the rabbit currently set for racing.
    /// </summary>
    public void OnRabbitEnter(int from = 0)
    {
        OnRabbitEnterWithParam(GameManager._Player.GetOnRaceRabbitId(), from);
    }

    public void OnRabbitEnterWithParam( int rabbitId,int from)
    {
        LuaCavManager.PushCavNode( UIRootType.RabbitNew, rabbitId, from );
    }

    public void OnRankEnter()
    {
        // Only sends the ranking request; no canvas is pushed here.
        Message_Rank.SendRankMessage(0, 99, RankMode.ClassicPoint, RankType.Endless, true, UIRootType.Rank);
    }

    public void OnWelfareEnter()
    {
        Message_SystemActivity.SendWelfareTab(ActivityWelfareType.CheckIn);
    }

    public void OnConfigEnter()
    {
        LuaCavManager.PushCavNode(UIRootType.Config);
    }

    public void OnStoreEnter(int type)
    {
        LuaCavManager.PushCavNode(UIRootType.Store, type);
        // The entry log includes the store page name taken from the StorePageType enum.
        BpBridge.getInstance().DlogUIEnterEvent(string.Format("充值_{0}", (StorePageType)type));
    }

    public void OnCoreEnter(int type = 0)
    {
        LuaCavManager.PushCavNode(UIRootType.NitroNew, 0, type);
    }

	public void OnPvpEnter() {
		Message_Rank.SendPvpPriceSearchMessage();
	}

	void OnPvpRealEnter(){
		// Calls PopCavNode(99) first, then sends the same request as OnPvpEnter.
		LuaCavManager.PopCavNode(99);
		Message_Rank.SendPvpPriceSearchMessage();
	}

    public void OnFriendEnter(int type = 0)
    {
        LuaCavManager.PushCavNode(UIRootType.PopFriend, type);
    }

    public void OnMailEnter()
    {
        MailManagerNew.getInstance().OpenMail();
    }

    public void OnTravalEnter()
    {
        LuaCavManager.PushCavNode(UIRootType.Traval);
    }

    public void OnVipEnter()
    {
        LuaCavManager.PushCavNode( UIRootType.Vip );
    }

	public void OnCustomerService() {
		LuaCavManager.PushCavNode(UIRootType.CustomerService);
	}

    public void OnEnergyEnter()
    {
        LuaCavManager.PushCavNode(UIRootType.PopEnergy);
    }

    public void OnActivityEnter()
    {
        LuaCavManager.PushCavNode( UIRootType.PopActivity,1 );
    }

    public void OnQuestEnter()
    {
		// The quest canvas is pushed from the callback passed with the quest list request, so it
		// opens only when that callback runs.
		Message_Quest.SendQuestList(new UnityEngine.Events.UnityAction(
			delegate() {
				LuaCavManager.PushCavNode(UIRootType.Quest,GlobalQuestPanelType.Normal); 
			}
		));
    }

    public void OnPlayerEnter()
    {
        Message_Player.SendPlayerInfoMessage();
    }

    public void OnLotteryEnter()
    {

    }

    public void OnInviteEnter()
    {
        Message_InvitationFriend.SendMessageInvite(6300, new object[] { });
    }

    public void OnInvtCodeEnter()
    {
		LuaCavManager.PushCavNode (UIRootType.PopInvtCode);
    }

    public void OnMallEnter()
    {
        LuaCavManager.PushCavNode(UIRootType.Mall);
    }

    public void OnFirstPayEnter()
    {
    }

    public void OnFirstRecharge()
    {
        // Does nothing while GameManager.IsQuaveLorAppReview returns true.
        if(GameManager.IsQuaveLorAppReview())
            return;
        LuaCavManager.PushCavNode(UIRootType.FirstRecharge);
    }

    public void OnQQCheckInEnter()
    {
        Message_QQCheckIn.SendQQCheckIn();
    }

    public void OnSetKeyEnter()
    {
        LuaCavManager.PushCavNode(UIRootType.QQSetKey);
    }

    public void OnAddPoint()
    {
        Message_AddPoint.SendAddPointMessage();
    }

    public void OnCakeEnter()
    {
        LuaCavManager.PushCavNode(UIRootType.Endless);
    }

    public void OnQQGiftEnter()
    {
        LuaCavManager.PushCavNode(UIRootType.QQGift);
    }

    public void OnHomeFreeDiamondEnter()
    {
        // Checks ad slot 1 here and slot 4 in the AP variant; when no ad is ready, the home button
        // is hidden instead of playing an ad.
        if(BpBridge.getInstance().isAdReady(1))
            BpBridge.getInstance().PlayAd(ADType.HomeDiamond);
        else
            LuaCavManager.BG.HideBigDiamond();
    }

    public void OnHomeFreeApEnter()
    {
        if(BpBridge.getInstance().isAdReady(4))
            BpBridge.getInstance().PlayAd(ADType.HomeAp);
        else
            LuaCavManager.BG.HideFreeAp();
    }
    
    public void OnHomeWeekCard()
    {
        // Non-VIP players see the VIP intro. VIP players get the permanent card if VipIsBuy(3),
        // else the month card if VipIsBuy(2), else the weekly panel.
        if(SingletonBase<SystemActivityManager>.getInstance().isVip){
            if(SingletonBase<SystemActivityManager>.getInstance().VipIsBuy(3)){
                OnHomePermanentCard();
            }
            else if(SingletonBase<SystemActivityManager>.getInstance().VipIsBuy(2))
            {
                OnHomeMonthCard();
            }
            else{
                SingletonBase<SystemActivityManager>.getInstance().OpenActPanel(ActivityNoticeType.WeekVip);
            }
        }else{
            LuaCavManager.PushCavNode(UIRootType.VipFirstView);
        }
    }

    public void OnHomeMonthCard()
    {
        SingletonBase<SystemActivityManager>.getInstance().OpenActPanel(ActivityNoticeType.MonthVip);
    }

    public void OnHomePermanentCard()
    {
        SingletonBase<SystemActivityManager>.getInstance().OpenActPanel(ActivityNoticeType.SuperVip);
    }

    public void OnSurveyEnter()
    {
        BpBridge.getInstance().OpenSurvey();
    }

    public void OnRecommendPackageEnter(DataPackage package)
    {
        // Does nothing unless GameManager.openRecommendBuyPop is set.
        if(!GameManager.openRecommendBuyPop)
            return;
        LuaCavManager.PushCavNode(UIRootType.RecommendPackage, package);
    }

	public void OnForumEnter(){
		BpBridge.getInstance ().OpenGSD ();
	}

	public void On3v3Enter(){
		// Sends the multiplayer enter message only once quests have unlocked the GVG system;
		// otherwise nothing happens.
		if(SystemInfoManager.Instance.IsSystemUnlockFromQuest(SystemOpenEventType.GVG)){
			Message_Multiplayer.SendMultiplayerEnter();
		}
	}
}
