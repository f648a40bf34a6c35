using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceResultSharePanel : MonoBehaviour
{
    [SerializeField]
    public string languageStr1 = "正在生成中，请稍等...";
    private bool bFirstCreateShareWin = true;

    public void ShowShareWin()
    {
        RacePlayerInfo playerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
        int _Score = playerInfo.curScore.GetValue();

        CreateShareWin(GameManager._Player.PlayerName, _Score.ToString());
    }

    //显示等待操作
    public void ShowWaitTip()
    {
        if (bFirstCreateShareWin)
        {
#if !UNITY_EDITOR
            GameManager.DynamicWin.ShowTips(languageStr1, 1);
#endif
            bFirstCreateShareWin = false;
        }
    }

    public void CreateShareWin(string title, string jest)
    {
        ShowWaitTip();
        StartCoroutine(IECreateShareWin(title, jest));
    }

    IEnumerator IECreateShareWin(string title, string jest)
    {
        if (!GameObject.Find("Share_Win"))
        {
            UnityEngine.Object myUGUIPrefab = Resources.Load("2D/Share_Win");

            if (myUGUIPrefab)
            {
                UnityEngine.Object go = Instantiate(myUGUIPrefab);
                if (go)
                {
                    go.name = "Share_Win";
                }
            }
        }

        //等待UI开始读取只是一个过度。UI读取是线程加载的，Unity无法回调得到UI是否读取完毕。
        yield return new WaitForSeconds(0.1f);

        if (CaptureCam.getInstance() != null)
        {
            CaptureCam.getInstance().OpenRaceSharePanel(title, jest);
        }
    }

    public int GetAvId()
    {
        // 角色
        int avId = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.rabbitAvatar.avatType;

        return avId;
    }

    public int GetCoreId()
    {
        int coreId = 0;

        if (SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.nitroEquipment != null)
        {
            // 芯片
            coreId = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.nitroEquipment.coreId;
        }

        return coreId;
    }

    public int GetCityId()
    {
        // 场景
        int sceneId = 0;
        sceneId = SingletonBase<RaceManager>.getInstance().raceInfo.sceneResId;

        return sceneId;
    }

    public string GetJest()
    {
        // 文案
        int JOKE_COUNT = GlobalConstant.SHARE_JOKE_COUNT;
        int temp_index = UnityEngine.Random.Range(1, JOKE_COUNT);
        String temp_language = "tip_joke_language_";
        return ExtensionFunction.GetLanguage(temp_language + temp_index);
    }
}
