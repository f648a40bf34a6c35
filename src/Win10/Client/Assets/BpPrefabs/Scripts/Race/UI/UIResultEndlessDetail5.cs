/*
 * Fills a race's final reward list with one icon per reward item and routes the Gain button. Only
 * the first StartShowResult call builds icons: endless races show every list in box3ItemList,
 * box-treasure races show firstRewardItemList, and other races show nothing. Gain sends
 * box-treasure races to the homeland scene and others to RaceScene's result UI.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIResultEndlessDetail5 : MonoBehaviour {
    //SingleUIResponse
    public SingleUIResponse btnGain;
    //Transform
    public Transform container;

    public ScrollRect scrollRect;
    private RaceInfo raceInfo;
    private RacePlayerInfo racePlayerInfo;

    private bool isInited;
    #region Init

    void Awake() {
        isInited = false;
        btnGain.AddEvent(OnBtnGainClick);
    }
    #endregion

    void Update() {

    }

    public void StartShowResult() {
        // Keeps repeated calls from adding a second set of icons.
        if(isInited) {
            return;
        }

        this.raceInfo = RaceScene.getInstance().raceInfo;
        this.racePlayerInfo = RaceScene.getInstance().GetYourPlayerController().racePlayerInfo;

        if (raceInfo.raceType == RaceType.Endless) {
            DoIconAct(racePlayerInfo.box3ItemList);
        }
        else if (raceInfo.treasureType == TreasureSpaceType.Box) {
            // Wraps the single list so DoIconAct gets the same nested shape as box3ItemList.
            List<List<RewardItem>> boxItemList = new List<List<RewardItem>>();
            boxItemList.Add(racePlayerInfo.firstRewardItemList);
            DoIconAct(boxItemList);
        }
        isInited = true;
    }

    private void DoIconAct(List<List<RewardItem>> itemList) {
       for(int i = 0; i < itemList.Count; i++) {
            List<RewardItem> list = itemList[i];
            // A null list ends the whole loop, so lists after it are not shown.
            if (list == null) {
                return;
            }
            for (int j = 0; j < list.Count; j++) {
                GameObject obj = DoIcon(list[j], container);
            }
        }
    }

    GameObject DoIcon(RewardItem rewardItem, Transform parent) {
        var prefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("2D/rwd");
        GameObject go = Instantiate(prefab) as GameObject;
        // With worldPositionStays false the icon is laid out relative to the container; position
        // and scale are then reset.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        RewardLocalBase rewardLocalBase = ResourceManager.PackRewardBasePara(rewardItem);
        go.GetComponent<uGUICommonIcon>().ShowIcon(rewardLocalBase);
        go.GetComponentInChildren<UIPreview>().scrollRect = scrollRect;

        go.SetActive(true);

        return go;
    }

    private void OnBtnGainClick() {
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        //如果是宝箱赛
        if (raceInfo.treasureType == TreasureSpaceType.Box) {
            // The guide plan to open the TreasureReady window is queued before the scene change.
            DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.TreasureReady, 1));
            GameManager.ChangeScene(GameStateType.Game_Homeland);       
        }
        else {
            RaceScene.getInstance().ShowResultUI();
        }
    }
}
