/*
 * Store screen with four tabs, numbered 1 to 4, that map to the Diamond, Badge, Gold and Stamina
 * page types. The page comes from para on render, and on update from GameManager's
 * currentStorePageType; an update redraws only while GameManager.isRefreshStoreView is set.
 * ShowStoreByType grows or shrinks one reusable list of rows cloned from template and fills each
 * row's StoreItem. Diamond and Badge rows come from the player's lists, and an empty list triggers
 * a list request instead. Other page types come from config.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class StoreView : UIScriptBase {

    public GameObject template;
    public RectTransform gridTrans;
    /// <summary>
    /// Tab buttons and their active markers share an index; tab i is index i+1 in OnPageToggle.
    /// </summary>
    public SingleUIResponse[] tabResponseGrp = new SingleUIResponse[4];
    public GameObject[] tabActiveGrp = new GameObject[4];
    public SingleUIResponse closeBtn;
    public Text[] diamondTxt = new Text[2];
    public Text[] goldTxt = new Text[2];
    public Text[] energyTxt = new Text[2];
    public Text[] staminaTxt = new Text[2];
    StorePageType _storePageType;
    /// <summary>
    /// StoreItem components of the rows in mList. SyncComponentList keeps the two lists in step
    /// before rows are filled.
    /// </summary>
    List<StoreItem> mCompentList = new List<StoreItem>();
    List<GameObject> mList = new List<GameObject>();


    protected override void Awake() {
        closeBtn.ResetEvent(delegate () {
            LuaCavManager.PopCavNode(UIRootType.Store);
        });

        // Registers each tab with its 1-based index as the argument.
        for (int i = 0; i < tabResponseGrp.Length; i++) {
            tabResponseGrp[i].AddArgEvent(OnPageToggle, i + 1);
        }

        uGUIPlayTool.SetTextWidget(LanguageConstantType.name_item_1002, diamondTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.name_item_1019, energyTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.name_item_1001, goldTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.name_item_1003, staminaTxt);
        for (int i = 0; i < tabResponseGrp.Length; i++) {
            tabResponseGrp[i].AddArgEvent(OnPageToggle, i + 1);
        }
        base.Awake();
    }

    protected override void ImplentOnRender() {
        base.ImplentOnRender();
        // para is cast to int and then to a page type, so it must hold a StorePageType value.
        _storePageType = (StorePageType)(int)para;
        OnPageToggle(CheckStorePageTypeForIndex(_storePageType));
    }

    /// <summary>
    /// The back button is shown on every update, but the page is rebuilt only when
    /// isRefreshStoreView is set. The flag is cleared before redrawing, so each set causes one
    /// rebuild.
    /// </summary>
    protected override void OnUpdata(int param) {
        para = SingletonBase<GameManager>.getInstance().currentStorePageType;
        GameManager.PopWin.ShowBackBtn();
        if (!GameManager.isRefreshStoreView)
            return;
        GameManager.isRefreshStoreView = false;
        _storePageType = (StorePageType)(int)para;
        OnPageToggle(CheckStorePageTypeForIndex(_storePageType));
        base.OnUpdata(0);
    }

    /// <summary>
    /// Hides the back button that OnUpdata showed.
    /// </summary>
    protected override void CloseOnRender() {
        GameManager.PopWin.CloseBackBtn();
        base.CloseOnRender();
    }

    /// <summary>
    /// For index 3, only tab 2 shows its active marker and hides its button; the other tabs show
    /// their buttons.
    /// </summary>
    void OnPageToggle(int index) {
        for (int i = 0; i < tabResponseGrp.Length; i++) {
            uGUIPlayTool.ToggleVisible(tabActiveGrp[i], (index - 1 == i));
            uGUIPlayTool.ToggleVisible(tabResponseGrp[i], !(index - 1 == i));
        }
        ShowStoreByType(CheckIndexForStorePageType(index));
    }

    void ShowStoreByType(StorePageType storePageType) {
        _storePageType = storePageType;
        SingletonBase<GameManager>.getInstance().currentStorePageType = storePageType;  // the page the list reply refreshes
        // Empties the list first, so a page whose data is still being requested shows no stale
        // rows.
        uGUIPlayTool.SyncDynamicScrList(mList, template, gridTrans, 0);
        if (storePageType == StorePageType.Diamond) {//点击钻石按钮
            // A null or empty diamond list sends a list request and leaves the grid empty until
            // the reply arrives.
            if (GameManager._Player.DiamondStoreList == null || GameManager._Player.DiamondStoreList.Count <= 0) {
                Message_Game.SendDiamondListMsg();
            }
            else {
                // For that publisher on an app-review, non-iOS server, package 141 is removed
                // once; clearing RemovePackage stops it being removed again.
                if (GameManager.publisher == Publisher.QuaveLor && GameManager.serverType == ServerType.AppReview && !GameManager.isIOS && SingletonBase<GameManager>.getInstance().RemovePackage) {
                    GameManager._Player.RemovePackageById(141);
                    SingletonBase<GameManager>.getInstance().RemovePackage = false;
                }
                int _numCount = GameManager._Player.DiamondStoreList.Count;
                int indexNote = 0;
                // Unless the publisher, iOS and a ready rewarded-video ad all hold, the first
                // diamond entry is skipped: a list of 6 shows 5 rows, taken from entries 1 to 5.
                if (!(GameManager.publisher == Publisher.QuaveLor && GameManager.isIOS && BpBridge.getInstance().isAdReady((int)VideoType.AD_TYPE_REWARDVIDEO))) {
                    _numCount = GameManager._Player.DiamondStoreList.Count - 1;
                    indexNote = 1;
                }
                uGUIPlayTool.SyncDynamicScrList(mList, template, gridTrans, _numCount);
                uGUIPlayTool.SyncComponentList(mList, mCompentList);
                for (int i = 0; i < _numCount; i++) {
                    mCompentList[i].SetContentDiamond(GameManager._Player.DiamondStoreList[i + indexNote]);
                }

                SingletonBase<GameManager>.getInstance().currentStorePageType = StorePageType.Diamond;
            }
        }
        else if (storePageType == StorePageType.Badge) {
            if (GameManager._Player.BadgeStoreList == null || GameManager._Player.BadgeStoreList.Count <= 0) {
                Message_Game.SendDiamondListMsg();
            }
            else {
                int _numCount = GameManager._Player.BadgeStoreList.Count;
                uGUIPlayTool.SyncDynamicScrList(mList, template, gridTrans, _numCount);
                uGUIPlayTool.SyncComponentList(mList, mCompentList);
                for (int i = 0; i < _numCount; i++) {
                    mCompentList[i].SetContentBadge(GameManager._Player.BadgeStoreList[i]);
                }

                SingletonBase<GameManager>.getInstance().currentStorePageType = StorePageType.Badge;
            }
        }
        else {
            // Any other page type looks up its config store list by the type's int value.
            List<DataStore> list = SingletonBase<ConfigDataModel>.GetInstance().GetSotreList((int)storePageType);
            int i_numCount = list.Count;
            uGUIPlayTool.SyncDynamicScrList(mList, template, gridTrans, i_numCount);
            uGUIPlayTool.SyncComponentList(mList, mCompentList);
            for (int i = 0; i < i_numCount; i++) {
                mCompentList[i].SetContent(list[i]);
            }
            SingletonBase<GameManager>.getInstance().currentStorePageType = storePageType;
        }
    }

    /// <summary>
    /// Converts a page type to a tab index: Diamond 1, Badge 2, Gold 3, Stamina 4. Any other type
    /// passes through as its int value.
    /// </summary>
    private int CheckStorePageTypeForIndex(StorePageType storePageType) {
        int result = (int)storePageType;
        if (storePageType == StorePageType.Stamina) {
            result = 4;
        }
        else if (storePageType == StorePageType.Gold) {
            result = 3;
        }
        else if (storePageType == StorePageType.Diamond) {
            result = 1;
        }
        else if (storePageType == StorePageType.Badge) {
            result = 2;
        }
        return result;
    }

    /// <summary>
    /// The inverse of CheckStorePageTypeForIndex: indexes 1 to 4 map to Diamond, Badge, Gold and
    /// Stamina, and any other index is cast directly to a page type.
    /// </summary>
    private StorePageType CheckIndexForStorePageType(int index) {
        StorePageType result = (StorePageType)index;
        if (index == 1) {
            result = StorePageType.Diamond;
        }
        else if (index == 2) {
            result = StorePageType.Badge;
        }
        else if (index == 3) {
            result = StorePageType.Gold;
        }
        else if (index == 4) {
            result = StorePageType.Stamina;
        }
        return result;
    }


}
