/*
 * Shows a two-tab rank screen and keeps up to three 3D player models lined up with 2D slot
 * positions, with name labels above them. Rendering reads the mode and type from uiPara and para
 * and switches the page, which hides every pooled model and clears the slot assignments. LoadModel
 * then fills a slot, either reusing a pooled model with the same avatar id or adopting the
 * caller's player object. Update re-projects each active slot every frame, and closing resets the
 * pool and re-enables the model controller.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIRankExcute : UIScriptBase
{
    public UnityEngine.Camera cmr3d;
    private Camera cmr2d;

    public Transform slotFolder;
    public Transform textFolder;

    public SingleUIResponse[] tabResponseGrp = new SingleUIResponse[2];

    public GameObject[] activeTabGrp = new GameObject[2];

    public Text[] endLessTxt = new Text[4];
    public Text[] friendTxt = new Text[2];
    public Text[] worldTxt = new Text[2];
    public Text[] kingTxt = new Text[2];
    public Text[] ladderTxt = new Text[2];

    /// <summary>
    /// Builds the slot records by pairing the i-th child of slotFolder with the i-th child of
    /// textFolder. Depths step by 0.5, so slots 0, 1 and 2 sit at 2.1, 2.6 and 3.1 in front of the
    /// 3D camera. Only the first three entries of modelGrp are filled here, and every loop below
    /// stops at 3.
    /// </summary>
    protected override void Awake()
    {
        cmr2d = GameManager.HomelandWin.cmr2D;
        float z = 2.1f;
        for (int i = 0; i < 3; i++)
        {
            modelGrp[i] = new UIRank_Model();
            modelGrp[i].slot2d = slotFolder.GetChild(i);
            modelGrp[i].textGo = textFolder.GetChild(i).gameObject;
            modelGrp[i].text = modelGrp[i].textGo.GetComponentInChildren<Text>();
            modelGrp[i].zAxisSettle = z;
            z += 0.5f;
        }

        //fetch language text
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_friend_list, friendTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_world_list, worldTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_king_list,kingTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_endless,endLessTxt);
        uGUIPlayTool.SetTextWidget(LanguageConstantType.tip_ladder_rank2,ladderTxt);
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        ModelObjectController.Instance.DisableCurrent();
        base.ImplentOnRender();
        // The caller must set uiPara and para before rendering, because both are cast straight to
        // the enums.
        RankMode mode = (RankMode)uiPara;
        RankType type = (RankType)para;

        //switch to
        OnPageToggle((int)mode, (int)type);

        if (GameManager._Player.isRestRankContent)
        {
            var cav = MessageArgsFactory.CreateErrorNorArg("ladder_reset");
            LuaCavManager.PushCavNode(UIRootType.TipMessage, cav);
        }
        
    }

    /// <summary>
    /// type picks tab 0 or 1. The chosen tab's active object is shown and its response widget
    /// hidden, and the other tab gets the opposite.
    /// </summary>
    private void OnPageToggle(int mode, int type)
    {
        uiPara = (RankMode)mode;
        para = (RankType)type;
        uGUIPlayTool.ToggleUnityComponent(activeTabGrp, type);

        ResetRankModelList();
        for (int i = 0; i < 2; i++)
        {
            uGUIPlayTool.ToggleVisible(activeTabGrp[i], type == i);
            uGUIPlayTool.ToggleVisible(tabResponseGrp[i], type != i);
        }

        OnModuleToggle(0, false);
    }


    //3d模型算法
    private class RankModelInfo
    {
        public GameObject model;
        public bool isUsed;
        public int avId;
    }
    
    private UIRank_Model[] modelGrp = new UIRank_Model[4];
    private List<RankModelInfo> modelInfoList = new List<RankModelInfo>();

    /// <summary>
    /// Reuses the first pooled entry that is free and has the same avId, marking it used and
    /// reactivating it. If there is no such entry, it wraps playerList[index] as a new entry, so
    /// the pool grows by one per unmatched request.
    /// </summary>
    private RankModelInfo FindRankModelList(int index, int avId, string path, List<PlayerControllerSimple> playerList)
    {
        RankModelInfo model = null;
        for (int i = 0; i < modelInfoList.Count; i++)
        {
            //if the item is not used and avId is the same as the info -> use it
            if (modelInfoList[i].avId == avId && !modelInfoList[i].isUsed)
            {
                model = modelInfoList[i];
                modelInfoList[i].isUsed = true;
                modelInfoList[i].model.SetActive(true);
                return model;
            }
        }
        //can't find -> create a new one
        model = new RankModelInfo { avId = avId, isUsed = true, model = playerList[index].gameObject };
        modelInfoList.Add(model);
        return model;
    }

    /// <summary>
    /// Frees and hides every pooled model and unassigns all three slots. The truthiness check skips
    /// models whose GameObject has been destroyed.
    /// </summary>
    private void ResetRankModelList()
    {
        for (int i = 0; i < modelInfoList.Count; i++)
        {
            modelInfoList[i].isUsed = false;
            if(modelInfoList[i].model) modelInfoList[i].model.SetActive(false);
        }
        for (int i = 0; i < 3; i++)
        {
            modelGrp[i].RankModel = null;
        }
    }

    /// <summary>
    /// Unlike ResetRankModelList, this only frees the entries and leaves the models visible.
    /// </summary>
    private void ResetRankModelFlag()
    {
        for (int i = 0; i < modelInfoList.Count; i++)
        {
            modelInfoList[i].isUsed = false;
        }
    }
    /// <summary>
    /// index serves as both the slot number and the position in playerList.
    /// </summary>
    public void LoadModel(int index, int avId, string path, string playerName, List<PlayerControllerSimple> playerList)
    {
        RankModelInfo model = FindRankModelList(index, avId, path, playerList);
        modelGrp[index].RankModel = model.model;
        modelGrp[index].text.text = playerName;
        uGUIPlayTool.ToggleVisible(modelGrp[index].textGo, true);
        FollowRankSlot(modelGrp[index], true);
    }
    protected override void CloseOnRender()
    {
        para = null;
        uiPara = null;

        // Rank info is refreshed before the pool is reset.
        GameManager._Player.RefreshRankInfo();
        ResetRankModelList();
        for (int i = 0; i < 3; i++)
        {
            modelGrp[i].RankModel = null;
        }
        ModelObjectController.Instance.EnableCurrent();
    }

    /// <summary>
    /// Maps a 2D slot into the 3D scene. For example, a slot at viewport (0.5, 0.3) puts the model
    /// at that same viewport point, zAxisSettle units ahead of cmr3d. The label goes 0.02 viewport
    /// units above the model's HeadPoint and uses the slot's own 2D depth v.z.
    /// </summary>
    private void FollowRankSlot(UIRank_Model item)
    {
        var v = cmr2d.WorldToViewportPoint(item.slot2d.position);

        var v2 = cmr3d.ViewportToWorldPoint(new Vector3(v.x, v.y, item.zAxisSettle));

        item.RankModel.transform.position = v2;

        Vector3 up = cmr3d.WorldToViewportPoint(item.HeadPoint);
        item.textGo.transform.position = cmr2d.ViewportToWorldPoint(new Vector3(up.x, up.y + 0.02f, v.z));
    }

    private void FollowRankSlot(UIRank_Model item, bool isActive)
    {
        item.RankModel.SetActive(isActive);
        FollowRankSlot(item);
    }

    private void DisableRankSlot(UIRank_Model item)
    {
        uGUIPlayTool.ToggleVisible(item.textGo, false);
    }

    /// <summary>
    /// Slots whose ActiveSelf is true are re-projected every frame so they follow moving UI; the
    /// others only have their labels hidden.
    /// </summary>
    private void Update()
    {
        for (int i = 0; i < 3; i++)
        {
            if (modelGrp[i].ActiveSelf)
            {
                FollowRankSlot(modelGrp[i]);
            }
            else
            {
                DisableRankSlot(modelGrp[i]);
            }
        }
    }
}
