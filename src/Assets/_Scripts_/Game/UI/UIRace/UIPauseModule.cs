/*
 * Controls the in-race pause panel. ShowPauseUI activates it and grays and disables restart for
 * some race types, and also the home button for ShowLevel. For other race types it shows the AP
 * cost. The buttons resume the race, restart the level, or leave to the homeland scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPauseModule : MonoBehaviour
{
    public SingleUIResponse btnResume;
    public SingleUIResponse btnRestart;
    public SingleUIResponse btnMain;
    public Image imgRestart;
    public Image imgRestartLine;
    public Image imgIconAp;
    public Text lbRestart;
    public Text lbAp;
    public Image imgMain;
    public Image imgMainLine;
    public Image imgMainIcon;
    public Text lbMain;

    private Material _grayMat;

    void Awake()
    {
        btnResume.AddEvent(OnBtnResumeClick, EventTriggerType.PointerClick);
        btnRestart.AddEvent(OnBtnRestartClick, EventTriggerType.PointerClick);
        btnMain.AddEvent(OnBtnMainClick, EventTriggerType.PointerClick);
    }

    void Update()
    {
    }

    void OnBtnResumeClick()
    {
        HidePauseUI();
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        
        // For PVP and Ladder races the panel is only hidden; ResumeRace is not called.
        if (raceInfo.raceType != RaceType.PVP && raceInfo.raceType != RaceType.Ladder)
        {
            SingletonBase<RaceManager>.getInstance().ResumeRace();   
        }
    }

    void OnBtnRestartClick()
    {
        // LevelRestart is handed over as a callback and runs only if that call invokes it.
        Message_Core.SendNitroBrokenAsk(LevelRestart);
    }

    void LevelRestart()
    {
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        // Treasure races pass their treasure type as the restart id instead of a level id.
        if (raceInfo.raceType == RaceType.Treasure)
        {
            Message_Level.SendLevelRestartMessage((int)raceInfo.treasureType);
        }
        else
        {
            Message_Level.SendLevelRestartMessage(raceInfo.dataLevel.levelId);
        }
    }

    void OnBtnMainClick()
    {
        GameManager.ChangeScene(GameStateType.Game_Homeland);
        SingletonBase<RaceManager>.getInstance().ResumeUI();
    }

    public void ShowPauseUI()
    {
        gameObject.SetActive(true);
        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;

        // 添加灰度
        if (raceInfo.raceType == RaceType.Ladder || raceInfo.raceType == RaceType.PVP
            || raceInfo.raceType == RaceType.Endless || raceInfo.raceType == RaceType.ShowLevel || raceInfo.raceType == RaceType.GVG)
        {
            // The gray material is loaded on first need and then cached.
            if (_grayMat == null)
            {
                _grayMat = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iShader/UIGrayScale") as Material;
            }

            // 重来按钮灰度处理
            imgRestart.material = _grayMat;
            imgRestartLine.material = _grayMat;
            imgIconAp.material = _grayMat;
            lbAp.GetComponent<ShadowBP>().enabled = false;
            lbRestart.GetComponent<ShadowBP>().enabled = false;
            // Disabling the response component stops clicks on restart; the AP label reads 0 for
            // these races.
            btnRestart.enabled = false;
            lbAp.text = "0";
            
            if (raceInfo.raceType == RaceType.ShowLevel)
            {
                // 回家按钮灰度处理
                imgMain.material = _grayMat;
                imgMainLine.material = _grayMat;
                imgMainIcon.material = _grayMat;
                lbMain.GetComponent<ShadowBP>().enabled = false;
                btnMain.enabled = false;
            }
        }
        else if (raceInfo.raceType == RaceType.PVE)
        {
            // PVE shows the stamina the next attempt at this level will cost; Treasure shows the
            // treasure space AP.
            LevelInfo levelInfo = LevelInfoController.Instance.GetLevelInfo(raceInfo.dataLevel.levelId);
            lbAp.text = levelInfo.NextStaminaCost.ToString();
        }
        else if (raceInfo.raceType == RaceType.Treasure)
        {
            lbAp.text = SingletonBase<TreasureSpaceManager>.getInstance().GetTSInfo().ap.ToString();
        }
    }

    public void HidePauseUI()
    {
        gameObject.SetActive(false);
        // Hiding also pops the Quest node through LuaCavManager.
        LuaCavManager.PopCavNode(UIRootType.Quest);
    }
}
