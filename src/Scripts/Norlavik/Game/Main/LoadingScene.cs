/*
 * Runs a loading screen: it clears loaded assets, then loads the scene named by
 * SceneUtil.TARGET_SCENE while a progress bar, a percentage label and the dalsarex marker advance
 * and hide the fruit children they pass. Start picks the background picture and tip text from the
 * publisher, the target scene, the race type and the first-login flag, may refill race data from a
 * stored message, and then starts StartChangeScene. That coroutine waits for unused assets to
 * unload and then loads "GameDemo" additively or any other scene as a single load. Other code
 * reaches the running instance through getInstance and can animate the bar with
 * SetLoadingPercentageAni.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using HighlightingSystem;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    public Slider progressBar;
    public Text progressLabel;
    public RectTransform dalsarex;
    public Text tipsLabel;
    public Image loadingImg;
    public Text loadingText;
    public AudioListener audioListener;
    public bool isLoading = false;
    /// <summary>
    /// Percent added per animation frame, by integer division of 60 by the FPS setting: 30 FPS
    /// gives 2, 60 FPS gives 1.
    /// </summary>
    private int _delta;
    public GameObject fruitNode;

    public float duration = 1f;
    List<Transform> fruitLists = new List<Transform>();

    AsyncOperation async;
    
    /// <summary>
    /// Assigned in Start, so getInstance returns null until Start has run.
    /// </summary>
    static LoadingScene instance;
    public static LoadingScene getInstance()
    {
        return instance;
    }

    private float lastProgress = 0f, progress = 0f;

    private bool mIsLoadAddition = false;

    private float timeLogin;

    private Dictionary<int, string> _loadingDict;
    private int[] _loadingKey;

    void Start()
    {
        LoadingScene.instance = this;
        _delta = 60 / GameManager.graphicSetting.FPS;
        UnityEngine.Time.timeScale = 1;

        mIsLoadAddition = false;

        // GetComponentsInChildren also returns the fruitNode root itself, so the next line removes
        // it and only the descendants are hidden as the bar passes them.
        fruitNode.GetComponentsInChildren<Transform>(fruitLists);
        fruitLists.Remove(fruitNode.transform);

        if (GameManager.publisher == Publisher.QQClient)
        {
            _loadingDict = GlobalConstant.LOADING_IMG_DICT_QQ;
            _loadingKey = GlobalConstant.LOADING_KEYS_QQ;
        }
        else
        {
            _loadingDict = GlobalConstant.LOADING_IMG_DICT;
            _loadingKey = GlobalConstant.LOADING_KEYS;
        }

        progressBar.value = 0;
        progressLabel.text = "0%";
        timeLogin = Time.realtimeSinceStartup;

        // Random.Range with int bounds excludes the maximum, so the tip key ends in a number from
        // 2 to 15.
        if (SceneUtil.TARGET_SCENE != "GameLogin")
        {
            //not shown tip on login scene
            this.tipsLabel.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_loading_" + UnityEngine.Random.Range(2, 16));

            int lastRaceLevelId = SingletonBase<GameManager>.getInstance().lastRaceLevelId;
            if (lastRaceLevelId != 0)
            {
                if (SingletonBase<GameManager>.getInstance().lastRaceBm != null)
                {
                    ByteMessage bm = SingletonBase<GameManager>.getInstance().lastRaceBm;
                    // Rewinds the stored message, then reads and discards a short, a byte and an
                    // int so FillRaceData starts reading after them.
                    bm.reset(true);
                    bm.readShort();
                    bm.readByte();
                    bm.readInt();
                    int raceId = SingletonBase<GameManager>.getInstance().newRaceId;
                    Message_Level.FillRaceData(raceId, lastRaceLevelId, SingletonBase<GameManager>.getInstance().lastRaceType,
                        bm, SingletonBase<GameManager>.getInstance().restartYourRacePlayerInfo);
                }

                // These are cleared even when lastRaceBm is null, so the restart data is used by
                // at most one loading screen.
                SingletonBase<GameManager>.getInstance().restartYourRacePlayerInfo = null;
                SingletonBase<GameManager>.getInstance().lastRaceLevelId = 0;
            }
        }

        if (SceneUtil.TARGET_SCENE == "GameDemo")
        {
            //only Demo scene has loading background.
            this.loadingImg.gameObject.SetActive(true);
            this.loadingText.gameObject.SetActive(true);

            RaceInfo race = SingletonBase<RaceManager>.getInstance().raceInfo;
            if (race.raceType == RaceType.Planet ||
                race.raceType == RaceType.ShowLevel)
            {
                //show the show_level picture list.
                if (race.dataLevel.levelId == 4001)
                {
                    // Level 4001 replaces the random tip set earlier with tip_loading_1.
                    tipsLabel.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_loading_1");
                }

                if (_loadingDict.ContainsKey(race.dataLevel.levelId))
                {
                    ShowLoadingPic(_loadingDict[race.dataLevel.levelId]);
                }
                else
                {
                    // The index is always within _loadingKey, but the chosen key must also be
                    // present in _loadingDict or the lookup throws.
                    int rdIndex = UnityEngine.Random.Range(0, _loadingKey.Length);
                    int firstKey = _loadingKey[rdIndex];
                    ShowLoadingPic(_loadingDict[firstKey]);
                }
            }
            else
            {
                int rdIndex = UnityEngine.Random.Range(0, _loadingKey.Length);
                int firstKey = _loadingKey[rdIndex];
                ShowLoadingPic(_loadingDict[firstKey]);
            }
        }
        else
        {

            if (GameManager.FlagFirstLogin)
            {
                //the first login show difficult 1 loading page.
                if(_loadingDict.ContainsKey(4001))
                {
                    // If 4001 is missing, the picture and caption stay as they are, but the tip
                    // below is still replaced.
                    ShowLoadingPic(_loadingDict[4001]);
                }
                tipsLabel.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("tip_loading_1");
            }
            else
            {
                //random choose one image from the dict.
                int rdIndex = UnityEngine.Random.Range(0, _loadingKey.Length);
                int firstKey = _loadingKey[rdIndex];
                ShowLoadingPic(_loadingDict[firstKey]);
            }

            if (SceneUtil.TARGET_SCENE == "GameLogin")
            {
                //login does not have loading text, which could be flash when open GameDemo
                this.loadingText.text = string.Empty;
            }
        }

        StartCoroutine(StartChangeScene());
    }

    private void ShowLoadingPic(string picName)
    {
        // Pictures whose name starts with "QQGame" get no caption; every other name looks up its
        // caption as "text_" plus the name.
        this.loadingImg.sprite = uGUIPlayTool.LoadBytesSprite(picName, 128, 128);
        if (picName.IndexOf("QQGame") == 0)
        {
            this.loadingText.text = string.Empty;
        }
        else
        {
            this.loadingText.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("text_" + picName);
        }

        // The pictures listed here place the caption at y = -73; all others place it at y = 168.
        if (picName == "loading_1001" || picName == "loading_1002" ||
            picName == "loading_1003" || picName == "loading_1004" || picName == "loading_1007" ||
            picName == "loading_1011" || picName == "loading_1012" || picName == "loading_endless"
            || picName == "loading_4001")
        {
            Vector2 v = this.loadingText.rectTransform.anchoredPosition;
            v.y = -73f;
            this.loadingText.rectTransform.anchoredPosition = v;
        }
        else
        {
            Vector2 v = this.loadingText.rectTransform.anchoredPosition;
            v.y = 168f;
            this.loadingText.rectTransform.anchoredPosition = v;
        }
    }

    System.Collections.IEnumerator StartChangeScene()
    {
        // Both unload steps finish before the scene load starts; the unload operation is polled
        // every 0.1 seconds.
        SingletonBase<GameAssetManager>.getInstance().UnloadAll();
        AsyncOperation ao = Resources.UnloadUnusedAssets();
        while (!ao.isDone)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (SceneUtil.TARGET_SCENE == "GameDemo")
        {
            StartCoroutine(StartLoading_3(SceneUtil.TARGET_SCENE));
        }
        else
        {
            StartCoroutine(StartLoading_4(SceneUtil.TARGET_SCENE)); //login.
        }
    }

    System.Collections.IEnumerator StartLoading_3(string scene)
    {
        // With allowSceneActivation false, progress stops at 0.9, so this loop waits until the
        // scene is loaded but not yet activated.
        AsyncOperation op = Application.LoadLevelAdditiveAsync(scene);
        op.allowSceneActivation = false;

        while (op.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }

        // The bar shows only 5% here; DoLoadingPercent later continues from whatever value the bar
        // holds.
        SetLoadingPercentage(5);
        yield return new WaitForEndOfFrame();

        // This scene's listener is switched off before the added scene activates, so the two
        // listeners are never enabled together.
        audioListener.enabled = false;
        op.allowSceneActivation = true;
    }

    System.Collections.IEnumerator StartLoading_4(string scene)
    {
        // displayProgress follows toProgress (load progress × 100) by _delta per frame. For
        // example, at progress 0.45 with _delta 2 it shows 2, 4, … 46 over 23 frames. When it has
        // already caught up, the loop waits one frame before it samples the progress again.
        int displayProgress = 0;
        int toProgress = 0;
        AsyncOperation op = Application.LoadLevelAsync(scene);
        op.allowSceneActivation = false;
        while (op.progress < 0.9f)
        {
            toProgress = (int)(op.progress * 100);
            if (displayProgress >= toProgress)
            {
                yield return new WaitForEndOfFrame();
            }

            while (displayProgress < toProgress)
            {
                displayProgress += _delta;
                SetLoadingPercentage(displayProgress);
                yield return new WaitForEndOfFrame();
            }
        }

        //complete
        toProgress = 100;
        // After loading reaches 0.9, the bar still climbs to 100 before activation, so the user
        // always sees it finish.
        while (displayProgress < toProgress)
        {
            displayProgress += _delta;
            SetLoadingPercentage(displayProgress);
            yield return new WaitForEndOfFrame();
        }

        op.allowSceneActivation = true;
    }

    public void SetLoadingPercentage(int displayProgress)
    {
        // Steps of _delta can overshoot 100 (for example 99 + 2), so the value is clamped before
        // display.
        displayProgress = Mathf.Min(100, displayProgress);
        progressBar.value = displayProgress;
        this.progressLabel.text = displayProgress + "%";

        // Maps 0–100% onto a 796-unit track centred on zero: 0% puts the marker at x = -398, 50%
        // at 0 and 100% at 398.
        float tooWidth = 796f * displayProgress / 100f;
        Vector2 v = new Vector2((-398f) + tooWidth, this.dalsarex.anchoredPosition.y);
        this.dalsarex.anchoredPosition = v;

        foreach (var item in fruitLists)
        {
            // Each fruit whose local x is below the marker x + 10 is hidden. Nothing here shows a
            // fruit again, so fruits stay hidden even if the percentage goes back down.
            if (v.x + 10 > item.localPosition.x)
            {
                item.Visible(false);
            }
        }
    }

    public void SetLoadingPercentageAni(int displayProgress)
    {
        // isLoading stays true until DoLoadingPercent reaches its target. If the target is not
        // above the bar's current value, it is reset before this method returns.
        isLoading = true;
        StartCoroutine(DoLoadingPercent(displayProgress));
    }

    IEnumerator DoLoadingPercent(int targetProgress)
    {
        // Starts from the bar's current value, so it continues from wherever StartLoading_3 or
        // StartLoading_4 left the bar.
        int displayProgress = (int)progressBar.value;
        while (displayProgress < targetProgress)
        {
            displayProgress += _delta;
            SetLoadingPercentage(displayProgress);
            yield return new WaitForEndOfFrame();
        }

        isLoading = false;
    }

    public void DestorySelf()
    {
        // Removes the whole GameObject, including the bar, images and fruit nodes, not only this
        // component.
        GameObject.Destroy(this.gameObject);
    }

}
