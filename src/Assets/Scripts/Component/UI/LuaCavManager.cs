/*
 * Keeps a stack of UI canvases, one cached CanvasExtract per UIRootType, with the last node of
 * canvasOrderList as the window on top. Pushing loads or reuses the cached canvas, moves it to the
 * end of the list, hangs it under the popup or homeland window and derives its sorting order from
 * the list length. Popping removes from the end and re-shows what is now on top. When the list
 * becomes empty, popping restores the background canvas and the back-button state. Init must run
 * in the homeland state first, because the pop and CallLuaCanvNode paths read backgroundCav and
 * topBarView without null checks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Game;

public class LuaCavManager
{
    private static string luaWndDir = "Cav/";
    /// <summary>
    /// This is the directory handed to uGUIPlayTool.Load2DPrefab for every canvas created here.
    /// </summary>
    private static string uiPrefabDir = "2D";

    /// <summary>
    /// Holds one wrapper per (int)UIRootType, so pushing the same type again reuses the same canvas
    /// instead of loading a new one. Init also registers the Background and TopBar canvases here.
    /// </summary>
    private static Dictionary<int, CanvasExtract> uiRootPrefabDict = new Dictionary<int, CanvasExtract>();
    //管理画布层级
	private static LinkedList<CanvasExtract> canvasOrderList = new LinkedList<CanvasExtract>();

    public static RabbitOrCoreType type = RabbitOrCoreType.None;
    
  
    //不会销毁的画布
    private static CanvasExtract backgroundCav;
    private static BackgroundView backgroundView;
    private static TopBarView topBarView;
    //不会销毁的画布
    private static CanvasExtract topBarCav;
    

    /// <summary>
    /// Only the homeland state does anything. It wraps the two existing child canvases under
    /// HomelandWin.hang and registers them in the cache, so LoadUIPrefab returns them rather than
    /// loading prefabs. The background is forced into the "Background" sorting layer at order 0.
    /// </summary>
    public static void Init(GameStateType gmType)
    {
        if (gmType == GameStateType.Game_Homeland)
        {
            Transform transSurface = GameManager.HomelandWin.hang;

            GameObject bgCavGo = transSurface.FindChild("Cav_Background").gameObject;
            GameObject topbarCavGo = transSurface.FindChild("Cav_TopBar").gameObject;

            CanvasExtract cav = CanvasExtract.Create(bgCavGo, UIRootType.Backgroud);
            uiRootPrefabDict[(int)UIRootType.Backgroud] = cav;
            cav.cav.overrideSorting = true;
            cav.cav.sortingLayerName = "Background";
            cav.cav.sortingOrder = 0;

            backgroundCav = cav;

            backgroundView = (BackgroundView)cav.csharpScript;
            topBarCav = CanvasExtract.Create(topbarCavGo, UIRootType.TopBar);
            topBarCav.ToggleCanvas(true);
            uiRootPrefabDict[(int)UIRootType.TopBar] = topBarCav;

            topBarView = (TopBarView)topBarCav.csharpScript;

            // When a target UI is to open directly, the background canvas is not toggled on, and
            // the top bar is hidden if that target is Level. Otherwise the background canvas is
            // shown.
            if (GameManager.isOpenTargetUI==true)
            {
                if(GameManager.targetUI == UIRootType.Level)
                    topBarView.HideTopBar();
            } 
            else
                cav.ToggleCanvas(true);
        }
    }

    /// <summary>
    /// hidenBorn only affects the first load of a type. Later calls return the cached wrapper
    /// unchanged.
    /// </summary>
    public static CanvasExtract LoadUIPrefab(UIRootType uiType,bool hidenBorn)
    {
        CanvasExtract canvasNode;

		int key = (int)uiType;
        if (!uiRootPrefabDict.TryGetValue(key, out canvasNode))
        {
            GameObject go = CreateUIPrefab(uiType,hidenBorn);
			canvasNode = CanvasExtract.Create(go,uiType);
            uiRootPrefabDict[key] = canvasNode;
        }
        
        return canvasNode;
    }

     public static GameObject CreateUIPrefab(UIRootType iType,bool hidenBorn)
    {
         GameObject go = uGUIPlayTool.Load2DPrefab(iType, uiPrefabDir ,hidenBorn);		
		return go;
    }
	
	/// <summary>
	/// Only the cache, the stack and backgroundCav are reset. The two views and topBarCav keep
	/// their references, and Init has to run again before a pop empties the stack or a push calls
	/// CallLuaCanvNode.
	/// </summary>
	public static void Clear()
	{
		uiRootPrefabDict.Clear();
		canvasOrderList.Clear();
		backgroundCav = null;
	}

    public static CanvasExtract Current
    {
        get
        {
			// The last node is the top of the stack. An empty stack yields null.
			if(canvasOrderList.Count <= 0)
				return null;
			return canvasOrderList.Last.Value;
        }
    }

    public static UIRootType CurrType
    {
		get
        {
			if(canvasOrderList.Count <= 0)
				return UIRootType.None;
			return canvasOrderList.Last.Value.rootType;
        }
    }

    /// <summary>
    /// Skips at most one RewardPop sitting on top. With the stack [Shop, RewardPop], asking for
    /// Shop returns true.
    /// </summary>
    public static bool CheckLastWinExceptReward(UIRootType rootType)
    {
        if (canvasOrderList.Count <= 0)
            return false;
        var last = canvasOrderList.Last;
        if (last != null && last.Value.rootType == UIRootType.RewardPop)
            last = last.Previous;
        return last != null && last.Value.rootType == rootType;
    }

    public  static int orderLength
    {
        get
        {
			return canvasOrderList.Count;
        }
    }
    
	public static BackgroundView BG
	{
		get { return backgroundView; }
	} 
	
	
	public static TopBarView TopBar
	{
		get { return topBarView; }
	} 
	
	public static CanvasExtract TopBarCanvasExtract
	{
		get { return topBarCav; }
	}	
	

    public static void RefreshCurrCanvas(int param = 0)
	{
		CanvasExtract node = Current;
		if(node == null)
			return;
        node.UpdateCanvas(param);
    }

	public static void RefreshCurrCanvas( UIRootType rType )
	{
		if(canvasOrderList.Count <= 0)
			return;
		
		CanvasExtract node = canvasOrderList.Last.Value;
		if(node.rootType == rType)
		{
		}
	}
	
	//此方法是支持多个同一UI画布存在，比如竞技场
	public static void RefreshCanvas( UIRootType rType ,int param = 0)
	{
		if(canvasOrderList.Count <= 0)
			return;
		
		var node = canvasOrderList.First;
		// Walks front to back by count and updates every matching entry, not only the top one.
		for(int i=0; i<canvasOrderList.Count; ++i)
		{
			if(node.Value.rootType == rType)
			{
                node.Value.UpdateCanvas(param);
			}

            node = node.Next;
		}
	}
	
	/// <summary>
	/// Unlike CurrType, which returns None, an empty stack reports Backgroud here.
	/// </summary>
	public static UIRootType GetCurrentCavType()
    {
		if(canvasOrderList.Count <= 0)
        {
            return UIRootType.Backgroud;
        }
        CanvasExtract node = canvasOrderList.Last.Value;
		return  node.rootType ;
    }
	
	
	public static void RefreshStamina(StaminaInfo stamina, bool withOther)
	{
		// The Unity object truth test skips the call when the top bar view is missing or
		// destroyed.
		if(topBarView)
		{
			topBarView.ShowActionPointTime(stamina);
		}
	}

	public static void OnBGRefresh()
    {
		if(backgroundCav != null)
		{  
			backgroundCav.UpdateCanvas(0);
		}
		
		if(topBarView)
		{
			topBarView.OnErgodicUpdata(0);
		}
	}

    /// <summary>
    /// Each short overload forwards to the full PushCavNode with isShow set to true.
    /// </summary>
    public static CanvasExtract PushCavNode(UIRootType rTpye,object para,Action callback)
    {
        return PushCavNode(rTpye, true, callback, para ,null);
    }

    //供UI之间进行跳转使用的接口，不需要关心界面隐藏和显示、关闭时的处理
    public static CanvasExtract PushCavNode(UIRootType rTpye)
    {
        return PushCavNode(rTpye, true, null, null,null);
    }
    
    public static CanvasExtract PushCavNode(UIRootType rTpye, object para)
    {
        return PushCavNode(rTpye, true, null, para, null);
    }

    public static CanvasExtract PushCavNode(UIRootType rTpye, object para, object uiPara)
    {
        return PushCavNode(rTpye, true, null, para, uiPara);
    }

    //播片的圈内，不改变聊天背景图和角色动画
    public static void PushCavNodeInRace(UIRootType rTpye, object para = null)
    {
        // Moves the canvas to the top without hiding the windows below, touching the back button
        // or firing the enter event. It only hangs the canvas, sets its order and flags
        // RenderViewInRace.
        CanvasExtract canvasNode = LuaCavManager.LoadUIPrefab(rTpye, true);

        var canvasTemp = canvasOrderList.Find(canvasNode);
        if (canvasTemp == null)
            canvasOrderList.AddLast(canvasNode);
        else
        {
            canvasOrderList.Remove(canvasTemp); //保证不会被重复push到canvasOrderList中
            canvasOrderList.AddLast(canvasTemp);
        }

        if (canvasNode.winType == WinType.Pop)
        {
            GameManager.PopWin.HangTargetInQueue(canvasNode.Trans);
        }
        else
        {
            GameManager.HomelandWin.HangTargetInQueue(canvasNode.Trans);
        }

        canvasNode.cav.overrideSorting = true;
        canvasNode.cav.sortingLayerName = "UI";
        // The order is the list length after the add, so the third entry gets 3.
        canvasNode.cav.sortingOrder = LuaCavManager.orderLength;

        if (para != null)
        {
            canvasNode.csharpScript.SetPara(para);
        }

        canvasNode.csharpScript.RenderViewInRace = true;
    }

    //para是传递进页面的参数，为装配助手打开的页面使用
    public static CanvasExtract PushCavNode(UIRootType rTpye, bool isShow, System.Action callback, object para, object uiPara)
    {
        CanvasExtract canvasNode = LuaCavManager.LoadUIPrefab(rTpye,true);

        //装配助手
        if (canvasNode.winType == WinType.Aid)
        {
            GameManager.AidWin.HangCanvas(canvasNode.cav);
            canvasNode.ToggleCanvas(true);
            return canvasNode;
        }

        var canvasTemp = canvasOrderList.Find(canvasNode);
        // The previous top is captured before reordering. It is null when the stack was empty,
        // which later triggers the first-push handling. If the canvas was already on top, it is
        // this same node.
        var last = (canvasOrderList.Count > 0) ? canvasOrderList.Last : null;
        if (canvasTemp == null)
            canvasOrderList.AddLast(canvasNode);
        else
        {
            // Removing and re-adding moves an existing entry to the top, so each type appears in
            // the list at most once.
            canvasOrderList.Remove(canvasTemp); //保证不会被重复push到canvasOrderList中
            canvasOrderList.AddLast(canvasTemp);
        }

        if (canvasNode.winType == WinType.Pop)
        {
            var go = GameManager.PopWin.bg;
            Canvas cav = go.GetComponent<Canvas>();
            if (cav == null)
                cav = go.AddComponent<Canvas>();

            cav.overrideSorting = true;
            cav.sortingLayerName = "UI";
            // The dimming canvas sits one step below the popup. With three entries it gets 6 and
            // the popup gets 7.
            cav.sortingOrder = canvasOrderList.Count*2;

            GameManager.PopWin.HangTargetInQueue(canvasNode.Trans);
            PopBackBtn(rTpye);
        }
        else
        {
            GameManager.HomelandWin.HangTargetInQueue(canvasNode.Trans);

            // 隐藏旧Canvas
            if (canvasNode.winType == WinType.Normal)
            {
                // Hides every canvas from the previous top down to the bottom. The node itself is
                // skipped because last can be this same node when it was re-pushed.
                for (var node = last; node != null; node = node.Previous)
                {
                    if (node.Value == canvasNode)
                        continue;
                    node.Value.ToggleCanvas(false);
                }
            }
        }
       
        BG.CloseHomeBoss();
        canvasNode.cav.overrideSorting = true;
        canvasNode.cav.sortingLayerName = "UI";

        if (rTpye == UIRootType.CreatePlayer)
        {
            // CreatePlayer gets a fixed order of 20 instead of the count-based value.
            canvasNode.cav.sortingOrder = 20;
        }
        else
        {
            canvasNode.cav.sortingOrder = canvasOrderList.Count * 2 + 1;
        }


        canvasNode.ToggleCanvas(true, para, uiPara);

        // Only the first non-popup push onto an empty stack switches off background rendering and
        // shows the back button.
        if ((canvasNode.winType != WinType.Pop) && last == null)
        {
            CallLuaCanvNode(PushOrPop.Push);
        }

        if (callback != null) { callback(); }

        BpBridge.getInstance().UIEnterEvent(rTpye, string.Empty);

        //角色对话停止
        GameManager.DynamicWin.rabbitDialog.ResetDialog();

        return canvasNode;
    }

    /// <summary>
    /// 关闭rootType对应的页面
    /// 注意：只有当rootType与当前显示的UI一致时，才会关闭
    /// </summary>
    /// <param name="rootType"></param>
    public static void PopCavNode(UIRootType rootType,System.Action act = null)
    {
        if (canvasOrderList.Count <= 0)
            return;

        CanvasExtract canvasNode = canvasOrderList.Last.Value;
        // Nothing happens, and act is not called, unless rootType is the window currently on top.
        if (canvasNode.rootType == rootType)
            PopCavNode(act);
    }


    public static void PopCavNode(int removeCounter = 1)
    {
        PopCavNode(null, removeCounter);
    }

    //退出播片的圈
    public static void PopCavNodeInRace()
    {
        // Empties the whole stack and clears RenderViewInRace on each entry. It does not toggle
        // canvases or touch the cache.
        CanvasExtract canvasTemp = null;
        while (canvasOrderList.Count > 0)
        {
            canvasTemp = canvasOrderList.Last.Value;
            canvasTemp.csharpScript.RenderViewInRace = false;
            canvasOrderList.RemoveLast();
        }
    }

    public static void RemoveCavNode(UIRootType rootType)
    {
        if (canvasOrderList.Count <= 0)
            return;

        CanvasExtract canvasNode = null;
        // Keeps the last match in list order, which is the one closest to the top. The canvas
        // beneath is not re-shown, and an empty stack gets no background handling.
        foreach (CanvasExtract canvas in canvasOrderList)
        {
            if (canvas.rootType == rootType)
                canvasNode = canvas;
        }

        if (canvasNode != null)
        {
            canvasNode.ToggleCanvas(false);
            canvasOrderList.Remove(canvasNode);
        }
    }
    
    public static void PopCavNode(System.Action callback, int removeCounter = 1)
    {
        if (canvasOrderList.Count <= 0)
		{
            Debug.LogWarning("There is no num Left now");
            return;
		}
      
	    CanvasExtract canvasNode = null;
        // Pops up to removeCounter entries and stops early when the list runs out. A counter of 0
        // pops nothing, but the refresh steps below still run. canvasNode ends up holding the last
        // entry removed.
        while (canvasOrderList.Count > 0 && removeCounter>0)
        {
            canvasNode = canvasOrderList.Last.Value;
            //隐藏后才能删除，因为CanvasExtract.isDisable需要对象真实存在
            canvasNode.ToggleCanvas(false);
            canvasOrderList.RemoveLast();
            --removeCounter;

            // Leaving Pvp closes both the socket client and the UDP client and stops their
            // dispatchers.
            if (canvasNode.rootType == UIRootType.Pvp)
            {
                var client = SingletonBase<SocketClient>.GetInstance();

                client.Close();

                SingletonBase<SocketDispatcher>.getInstance().StopDispatch();

                BpUdpClient.GetInstance().Close();
                SingletonBase<UdpDispatcher>.getInstance().StopDispatch();
            }
        }

        if (canvasOrderList.Count <= 0)
        {
			if(GameManager.CurrState != GameStateType.GameFight && GameManager.CurrState != GameStateType.Null)
			{
                // The top bar's active state is recorded here and reapplied after the background
                // and back-button calls, so those calls leave it as it was.
                bool topBarShown = topBarView.topBarGo.activeSelf;
			    if ( !backgroundCav.csharpScript.RenderView )
                    uiRootPrefabDict[(int) UIRootType.Backgroud].ToggleCanvas(true);
                CallLuaCanvNode(PushOrPop.Pop);
                topBarView.topBarGo.SetActive(topBarShown);
                Message_SystemActivity.SendRedPointList();
                OnBGRefresh();
			}
        }
        else
        {
			
			CanvasExtract topCavExtract = Current;
            // A translucent top also re-shows the canvas beneath it, unless the entry just removed
            // was PopSweep.
            if (topCavExtract.winType == WinType.Normal_Translucence && canvasOrderList.Last.Previous != null && canvasNode.rootType != UIRootType.PopSweep)
            {
                CanvasExtract top = canvasOrderList.Last.Previous.Value;
                top.ToggleCanvas(true);
            }

            // The new top is re-shown unless the removed entry was a popup or LevelDetail.
            if (canvasNode.winType != WinType.Pop  &&  canvasNode.rootType != UIRootType.LevelDetail)
            {
                topCavExtract.ToggleCanvas(true);
            }
			
			//PopCavNode中的OnUpdate要优先于表面MenuScrollView组件的显示
			topCavExtract.UpdateCanvas(0);
        }

		//不管什么情况，最后一个界面出栈了，弹窗层都得隐藏（传送门弹出来后没有回写返回按钮显示隐藏的数据）
		if(!HasPopWin())
		{
			// Runs even when the stack is empty, so the popup layer closes whenever no Pop entry
			// remains.
			GameManager.PopWin.Close( false );
		}
		
        if (callback != null) { callback(); }

        GameObject go = GameManager.PopWin.bg;
        Canvas cav = go.GetComponent<Canvas>();
        // Uses the same count*2 formula as the push, so after popping down to two entries the
        // dimming canvas sits at 4.
        if (cav)
            cav.sortingOrder = canvasOrderList.Count * 2;
		
    }

    public static void CallLuaCanvNode(PushOrPop p)
    {
        if (p == PushOrPop.Push)
        {
            // Background rendering is switched only while the background view is visible. Push
            // turns it off and shows the back button, and Pop does the reverse.
            if (backgroundCav.csharpScript.Visible)
                backgroundCav.csharpScript.RenderView = false;
            
            topBarView.ShowBtnBack();
        }
        else if (p == PushOrPop.Pop)
        {
            if (backgroundCav.csharpScript.Visible)
                backgroundCav.csharpScript.RenderView = true;

            topBarView.HideBtnBack();
        }
    }
    public enum PushOrPop
    {
        Push,
        Pop
    }

	public static void LoadLuaCav(string wndName)
    {
        
    }

    public static void BroadcastCsharpNote(string method, object arg)
    {
        // The broadcast iterates a copy, so a handler that pushes or pops a canvas does not change
        // the list mid-loop; changing a LinkedList during foreach throws
        // InvalidOperationException.
        LinkedList<CanvasExtract> list = new LinkedList<CanvasExtract>(canvasOrderList);
        foreach (CanvasExtract canvas in list)
        {
            canvas.BroadCastNote(method, arg);
        }
    }

    public static void ResetLuaParam(UIRootType rType, object value)
    {
        LinkedList<CanvasExtract> list = new LinkedList<CanvasExtract>(canvasOrderList);
        foreach (CanvasExtract canvas in list)
        {
            if (canvas.rootType == rType)
            {
                break;
            }
        }
    }

   

    public static void BroadcastCsharpNote(string method)
    {
        // Iterates a copy for the same reason as the overload with an argument.
        LinkedList<CanvasExtract> list = new LinkedList<CanvasExtract>(canvasOrderList);
        foreach (CanvasExtract canvas in list)
        {
            canvas.BroadCastNote(method);
        }
    }

    // 当前已经激活的Pop
    public static bool IsMultiPop()
    {
        bool found = false;
		// Scans the whole list, and a single Pop entry is enough to return true.
		for (LinkedListNode<CanvasExtract> node = canvasOrderList.First; node != null; node = node.Next)
        {
			if (node.Value.winType == WinType.Pop)
				found = true;
        }
        return found;
    }

    // 清除装配助手，在进入游戏时使用
    public static void ClearAidWin()
    {
        // Keys are collected first and removed after the loop, because a Dictionary cannot be
        // changed while it is enumerated. Entries whose wrapper reports IsNull are dropped, and
        // live Aid canvases are only hidden.
        List<int> removeKeys = new List<int>();
        foreach (var kv in uiRootPrefabDict)
        {
            if (kv.Value.IsNull)
            {
                removeKeys.Add(kv.Key);
            }
            else if (kv.Value.winType == WinType.Aid)
            {
                kv.Value.ToggleCanvas(false);
            }
        }
        foreach (int key in removeKeys)
        {
            uiRootPrefabDict.Remove(key);
        }

        GameManager.AidWin.Clear();
    }
    /// <summary>
    /// 打开界面时，判断是否显示背景变暗，是否显示返回按钮
    /// </summary>
    /// <param name="type"></param>
    private static void PopBackBtn(UIRootType type)
    {
        UIPopBase pop = GameManager.PopWin;
        // The four listed types get no back button and CloseBg. Every other type gets the back
        // button.
        switch (type)
        {
            case UIRootType.RewardPop:
            case UIRootType.TipMessage:
            case UIRootType.RookieGuide:
            case UIRootType.CreatePlayer:
                pop.CloseBackBtn();
                pop.CloseBg();
                break;
            default:
                pop.ShowBackBtn();
                break;
        }

        // ShowBg runs after the switch, so every type except CreatePlayer ends with ShowBg(true),
        // including those that just called CloseBg.
        if (type == UIRootType.CreatePlayer)
        {
            pop.ShowBg(false);
        }
        else
        {
            pop.ShowBg(true);
        }
    }

    //当前画布中是否有弹窗
    private static bool HasPopWin()
    {
        // Returns on the first Pop entry, so the result is the same as IsMultiPop.
        foreach (CanvasExtract item in canvasOrderList)
        {
            if (item.winType == WinType.Pop)
                return true;
        }
        return false;
    }

    public static bool isInHomeland()
    {
        return GameManager.CurrState == GameStateType.Game_Homeland;
    }

    public static void BgRedPointRefresh()
    {
        // Refreshes only in the homeland state and only when the background view exists.
        if (backgroundView && isInHomeland())
        {
            backgroundView.BgRedPointRefresh();
        }
    }
}
