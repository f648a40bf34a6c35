/*
 * Runs the level-map screen over the 3D level scene. On render it enters the scene if it is not
 * already shown, using a level id from para or chapter 0 by default, and refreshes the chapter
 * strip, friend icons and ad buttons; on close it exits the scene. Scene code calls ShowLevelPoint
 * and ShowTreasurePoint with viewport positions, which are turned into canvas positions for the
 * unlock and treasure markers. A chapter switch is a mask slide: MoveMaskDown2Center covers the
 * screen and FinishMaskMove2Center reloads the scene, then MoveMaskCenter2Up uncovers it, with
 * _isMaskMoving keeping the two slides from overlapping. Friend icons are pooled in
 * _friendIconList and grouped by level in _friendIconDict, so stacked icons can fan out or
 * collapse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UILevelMapExcute : UIScriptBase
{
    public RectTransform chapterPanel;
    public SingleUIResponse btnTab;
    public Image imgTabArrow;

    public GameObject chapterItemGo;

    public Transform lockTreasureParent;

    public RectTransform lockPointTrans;
    public Text lbUnlockStar;
    public Image imgUnlockBubble;
    public SingleUIResponse btnUnlock;
    public SingleUIResponse btnClosePanel;
    public Text lbChapterName;

    public RectTransform treasurePointTrans;
    public Image imgTreasureBubble;
    public SingleUIResponse btnTreasure;
    public Text lbEvaS;
    public Image imgLock;

    public RectTransform levelMask;

    public RectTransform chapterContent;
    public RectTransform friendParent;
    public UIPlayerIconItem friendIconItem;
    public LoopItemsGrid chapterScroll;

    public SingleUIResponse btnFreeDiamond;
    public SingleUIResponse btnFreeAp;

    public Image imgNextChapterArrow;
    public SingleUIResponse btnNextChapter;


    /// <summary>
    /// Set true when a mask slide down starts and cleared only in FinishMaskMove2Up, so it covers
    /// the whole cover, reload and uncover sequence and blocks OnBtnNextChapterClick meanwhile.
    /// </summary>
    public bool isChanging = false;

    /// <summary>
    /// Every bubble made by ShowTalkBubble; HideAllTalkBubble only deactivates them, it does not
    /// destroy them.
    /// </summary>
    private List<UIBubbleFollow> _uiTalkList = new List<UIBubbleFollow>();
    /// <summary>
    /// Pool of cloned friend icons, indexed by the friend's position in the list passed to
    /// ShowChapterFriendList and reused across calls.
    /// </summary>
    private List<UIPlayerIconItem> _friendIconList = new List<UIPlayerIconItem>();
    /// <summary>
    /// Key is a friend's lastLevelId; each list holds up to 5 icons for that level, and the first
    /// one is the visible head of the stack.
    /// </summary>
    private Dictionary<int, List<UIPlayerIconItem>> _friendIconDict = new Dictionary<int, List<UIPlayerIconItem>>();

    private RectTransform _rootRect;
    private bool _isChapterPanelShow = false;
    private Animator _lockAnimator;
    private Animator _unlockBubbleAnimtor;
    private Animator _treasureBubbleAnimtor;
    /// <summary>
    /// Captured in Awake so the lock image can be put back after the unlock animation has moved it.
    /// </summary>
    private Vector2 _oldImgLockPos;
    /// <summary>
    /// This flag and _isShowTreasure record which markers were placed, so the level-detail hide and
    /// show restore only those.
    /// </summary>
    private bool _isShowUnlock;
    private bool _isShowTreasure;
    /// <summary>
    /// True while a mask tween runs; each mask coroutine waits on it before starting its own tween.
    /// </summary>
    private bool _isMaskMoving = false;
    private int _targetChapterId;
    /// <summary>
    /// While true, ImplentOnRender leaves the chapter panel where Hide4LevelDetail put it.
    /// </summary>
    private bool _isLevelDetail = false;

    /// <summary>
    /// Holds whichever instance ran Awake last.
    /// </summary>
    private static UILevelMapExcute instance;

    public static UILevelMapExcute getInstance()
    {
        return instance;
    }

    protected override void Awake()
    {
        // The listeners are registered once here, and the animators and the lock's start position
        // are cached before any marker is shown.
        UILevelMapExcute.instance = this;

        this.btnTab.AddEvent(OnBtnTabClick, EventTriggerType.PointerClick);
        this.btnUnlock.AddEvent(OnBtnUnlockClick, EventTriggerType.PointerClick);
        this.btnTreasure.AddEvent(OnBtnTreasureClick, EventTriggerType.PointerClick);
        this.btnClosePanel.AddEvent(OnBtnClosePanelClick, EventTriggerType.PointerClick);
        this.btnFreeDiamond.AddEvent(OnBtnFreeDiamondClick, EventTriggerType.PointerClick);
        this.btnFreeAp.AddEvent(OnBtnFreeApClick, EventTriggerType.PointerClick);
        this.btnNextChapter.AddEvent(OnBtnNextChapterClick, EventTriggerType.PointerClick);

        this._isChapterPanelShow = false;

        this._rootRect = base.transform.GetComponent<RectTransform>();
        this._lockAnimator = this.imgLock.GetComponent<Animator>();
        this._unlockBubbleAnimtor = this.imgUnlockBubble.GetComponent<Animator>();
        this._treasureBubbleAnimtor = this.imgTreasureBubble.GetComponent<Animator>();
        this._oldImgLockPos = this.imgLock.rectTransform.anchoredPosition;

        this.btnClosePanel.gameObject.SetActive(false);
        // The template stays hidden; the icons shown on screen are clones made in
        // ShowChapterFriendList.
        this.friendIconItem.gameObject.SetActive(false);

        this.imgNextChapterArrow.gameObject.SetActive(false);
        this.btnNextChapter.gameObject.SetActive(false);
    }

    protected override void ImplentOnRender()
    {
        base.ImplentOnRender();

        // -98 is the collapsed panel height, the same value HideChapterPanel uses;
        // ShowChapterPanel opens it at 194, with the arrow rotated back to 0.
        if (!this._isLevelDetail)
        {
            this.chapterPanel.anchoredPosition = new Vector2(0f, -98f);
            this.imgTabArrow.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }

        this._isChapterPanelShow = false;

        // Entering only when the scene is not shown keeps a repeat render from reloading it.
        if (!MainScene.getInstance().IsLevelSceneShow())
        {
            // A null or 0 para enters chapter 0, level 0; any other value is a level id whose
            // chapterId is looked up and passed along with it.
            if (this.para == null || (int) this.para == 0)
            {
                MainScene.getInstance().EnterLevelScene(0, 0);
            }
            else
            {
                int levelId = (int) this.para;
                DataLevel dataLevel = ConfigDataModel.getInstance().GetLevelInfo(levelId);
                MainScene.getInstance().EnterLevelScene(dataLevel.chapterId, levelId);
            }
        }

        this.UpdateChapterPanel();

        GuideEventSender.SendCanvasOpenEvt(UIRootType.Level);

        LuaCavManager.TopBar.ShowTopBar();

        // Set to "UI" while this screen is open and back to "Top" in CloseOnRender.
        LuaCavManager.TopBarCanvasExtract.cav.sortingLayerName = "UI";

        this.btnUnlock.gameObject.SetActive(true);

        this.UpdateFriendIcon();

        // The ad buttons show only if the ad is ready at render time; their click handlers check
        // again.
        if (BpBridge.getInstance().isAdReady(5))
        {
            this.btnFreeDiamond.gameObject.SetActive(true);
        }
        else
        {
            this.btnFreeDiamond.gameObject.SetActive(false);
        }

        if (BpBridge.getInstance().isAdReady(6))
        {
            this.btnFreeAp.gameObject.SetActive(true);
        }
        else
        {
            this.btnFreeAp.gameObject.SetActive(false);
        }
    }

    protected override void CloseOnRender()
    {
        // The scene is exited before the bubbles are hidden and the base close runs, and the top
        // bar layer is restored last.
        LuaCavManager.ClearAidWin();

        MainScene.getInstance().ExitLevelScene();

        this.HideAllTalkBubble();

        base.CloseOnRender();

        LuaCavManager.TopBarCanvasExtract.cav.sortingLayerName = "Top";
    }

    public void HideAllTalkBubble()
    {
        for (int i = 0; i < this._uiTalkList.Count; i++)
        {
            this._uiTalkList[i].gameObject.SetActive(false);
        }
    }

    public void HideAllFriendIcon()
    {
        for (int i = 0; i < this._friendIconList.Count; i++)
        {
            this._friendIconList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scaling to zero hides the icons without changing which ones are active, so
    /// ShowAllFriendIconScale can restore the 0.5 scale and keep collapsed stacks collapsed.
    /// </summary>
    public void HideAllFriendIconScale()
    {
        for (int i = 0; i < this._friendIconList.Count; i++)
        {
            this._friendIconList[i].transform.localScale = Vector3.zero;
        }
    }

    public void ShowAllFriendIconScale()
    {
        for (int i = 0; i < this._friendIconList.Count; i++)
        {
            this._friendIconList[i].transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
    }

    private void OnBtnClosePanelClick()
    {
        this.HideChapterPanel();
    }

    private void OnBtnTabClick()
    {
        if (this._isChapterPanelShow)
        {
            this.HideChapterPanel();
        }
        else
        {
            this.ShowChapterPanel();
        }
    }

    /// <summary>
    /// There are three outcomes: unlock now if the chapter allows it, open the level popup with
    /// false if level 9 is passed, or show a condition tip.
    /// </summary>
    private void OnBtnUnlockClick()
    {
        ChapterInfo chapInfo = LevelInfoController.Instance.curChapter;

        if (chapInfo.IsCanUnlock())
        {
            Message_Level.SendRegionUnlockMessage();

            // The animation starts at once, without waiting for a reply to the message.
            this.OnLevelUnlockEffect();

            this.btnUnlock.gameObject.SetActive(false);
        }
        else if(chapInfo.IsPassLevel9())
		{
			LuaCavManager.PushCavNode(UIRootType.PopLevel, false);
		}
        else
        {
            string text = ConfigDataModel.getInstance().GetBpWordById("level_condition_tip_1");
            GameManager.DynamicWin.ShowTips(text, 2);
        }
    }

    private void OnLevelUnlockEffect()
    {
        this._lockAnimator.Play("ui_jiesuo");
        this._unlockBubbleAnimtor.Play("Default");

        // The marker is hidden after 1 second, giving the unlock animation time to play.
        this.StartCoroutine(this.UnlockLastlevelCoroutine());
    }

    private void OnBtnFreeDiamondClick()
    {
        if (BpBridge.getInstance().isAdReady(5))
        {
            BpBridge.getInstance().PlayAd(ADType.LevelDiamond);
        }
        else
        {
            // If the ad is no longer ready, the click hides the button instead of playing an ad.
            this.btnFreeDiamond.gameObject.SetActive(false);
        }
    }

    private void OnBtnFreeApClick()
    {
        if (BpBridge.getInstance().isAdReady(6))
        {
            BpBridge.getInstance().PlayAd(ADType.LevelAp);
        }
        else
        {
            this.btnFreeAp.gameObject.SetActive(false);
        }
    }

    private void OnBtnNextChapterClick()
    {
        if (this.isChanging)
        {
            return;
        }
        
        // justUnlockChapterId is read here before it is reset to 0 below; isChanging, set inside
        // MoveMaskDown2Center, blocks a second click.
        this.MoveMaskDown2Center(LevelInfoController.Instance.justUnlockChapterId);

        this.HideAllTalkBubble();

        LevelInfoController.Instance.justUnlockChapterId = 0;
    }

    private IEnumerator UnlockLastlevelCoroutine()
    {
        yield return new WaitForSeconds(1f);

        this.lockPointTrans.gameObject.SetActive(false);
    }

    private void OnBtnTreasureClick()
    {
        ChapterInfo curChapter = LevelInfoController.Instance.curChapter;

        // Enough S ratings claims the treasure: UpdateTreasure runs as the reply callback and the
        // marker is hidden right away. Otherwise the level popup opens with true.
        if (curChapter.evaSCount >= curChapter.needSCount)
        {
            Message_Level.SendLevelTreasureMessage(curChapter.chapterId, this.UpdateTreasure);

            MainScene.getInstance().PlayTreasureBoxOpen();

            this.HideTreasurePoint();
        }
        else
        {
			LuaCavManager.PushCavNode(UIRootType.PopLevel, true);
        }
    }

    /// <summary>
    /// Marks the chapter's treasure as taken locally, hides the bubble and refreshes the chapter
    /// strip.
    /// </summary>
    void UpdateTreasure()
    {
        LevelInfoController.Instance.curChapter.isGotTreasure = true;

        this.imgTreasureBubble.gameObject.SetActive(false);

        UpdateChapterPanel();
    }

    /// <summary>
    /// With isAct false the tweens use zero duration, so the panel snaps shut;
    /// FinishMaskMove2Center does this while the mask covers the screen.
    /// </summary>
    private void HideChapterPanel(bool isAct = true)
    {
        if (isAct)
        {
            this.chapterPanel.DOAnchorPosY(-98, 0.5f).SetEase(Ease.InBack);
            this.imgTabArrow.rectTransform.DORotate(new Vector3(0, 0, 180), 0.5f, RotateMode.Fast);
        }
        else
        {
            this.chapterPanel.DOAnchorPosY(-98, 0);
            this.imgTabArrow.rectTransform.DORotate(new Vector3(0, 0, 180), 0, RotateMode.Fast);
        }

        this.btnClosePanel.gameObject.SetActive(false);

        this._isChapterPanelShow = false;

        // Undoes the back-button override set by ShowChapterPanel.
        LuaCavManager.TopBar.ResetBtnBackAction();
    }

    private void ShowChapterPanel()
    {
        this.chapterPanel.DOAnchorPosY(194, 0.5f).SetEase(Ease.OutBack);
        this.imgTabArrow.rectTransform.DORotate(new Vector3(0, 0, 0), 0.5f, RotateMode.Fast);

        this._isChapterPanelShow = true;
        this.btnClosePanel.gameObject.SetActive(true);

        // While the panel is open, the top bar back button closes the panel first.
        LuaCavManager.TopBar.SetBtnBackAction(this.OnBtnClosePanelClick);
    }

    /// <summary>
    /// Sets the chapter title, then scrolls the chapter strip so the current chapter sits inside a
    /// window of about five cells, and hides the next-chapter arrow.
    /// </summary>
    private void UpdateChapterPanel()
    {
        string title = ConfigDataModel.getInstance().GetBpWordById(LevelInfoController.Instance.curChapter.chapterData.chapterShortName);
        this.lbChapterName.text = title;

        List<ChapterInfo> chapterList = LevelInfoController.Instance.GetChapterInfoList();
        int startIndex = 0;

        // If curChapter is not in the list, startIndex stays 0.
        for (int i = 0, count = chapterList.Count; i < count; i++)
        {
            if (chapterList[i].chapterId == LevelInfoController.Instance.curChapter.chapterId)
            {
                startIndex = i;
                break;
            }
        }

        // Index under 3 starts at 0; within the last 4 it starts at Count-5; otherwise the window
        // starts 2 before it. With 10 chapters, index 5 gives 3, index 7 gives 5 and index 1 gives
        // 0.
        if (startIndex < 3)
        {
            startIndex = 0;
        }
        else if (chapterList.Count - startIndex <= 4)
        {
            startIndex = chapterList.Count - 5;
        }
        else
        {
            startIndex -= 2;
        }

        // The strip is created on the first call and only refreshed on later ones.
        if (!this.chapterScroll.isCreated)
        {
            this.chapterScroll.Create(chapterList.Count, startIndex);
        }
        else
        {
            this.chapterScroll.RefreshCell(startIndex);
        }

        // This stops the endless yoyo tween started by UnlockChapter before the arrow is hidden.
        this.imgNextChapterArrow.rectTransform.DOKill();

        this.imgNextChapterArrow.gameObject.SetActive(false);
        this.btnNextChapter.gameObject.SetActive(false);
    }

    void UpdateFriendIcon()
    {
        this.HideAllFriendIcon();
        ChapterInfo currChapterInfo = LevelInfoController.Instance.curChapter;
        // An empty cached list sends a request for the chapter's friends; otherwise the cached
        // list is laid out at once.
        if (currChapterInfo.chapterFriendList.Count == 0)
        {
            Message_Level.SendChapterFriendList(currChapterInfo.chapterId);
        }
        else
        {
            ShowChapterFriendList(currChapterInfo.chapterFriendList);
        }
    }

    /// <summary>
    /// A chapterId of 0 means nothing was unlocked. Otherwise the arrow and the next-chapter button
    /// are shown, and the arrow bobs 10 units right and back every 0.5 s until UpdateChapterPanel
    /// stops it.
    /// </summary>
    public void UnlockChapter(int chapterId)
    {
        if (chapterId == 0)
        {
            return;
        }

        this.imgNextChapterArrow.gameObject.SetActive(true);
        this.btnNextChapter.gameObject.SetActive(true);

        Vector2 pos = this.imgNextChapterArrow.rectTransform.anchoredPosition + new Vector2(10, 0);
        this.imgNextChapterArrow.rectTransform.DOAnchorPos(pos, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// After 0.6 s it opens the chapter panel; 0.5 s later it refreshes the strip, unlocks the
    /// chapter and clears justUnlockChapterId.
    /// </summary>
    private IEnumerator UnlockChapterCoroutine(int chapterId)
    {
        yield return new WaitForSeconds(0.1f);

        ChapterInfo chapInfo = LevelInfoController.Instance.GetChapterInfo(chapterId);
        List<ChapterInfo> chapterList = LevelInfoController.Instance.GetChapterInfoList();

        yield return new WaitForSeconds(0.5f);

        this.ShowChapterPanel();

        yield return new WaitForSeconds(0.5f);

        this.chapterScroll.RefreshCurrent();
        chapInfo.UnlockChapter();

        LevelInfoController.Instance.justUnlockChapterId = 0;
    }

    /// <summary>
    /// Only the GameObjects are toggled, and the _isShow flags stay as they are, so
    /// ShowUnlockAndTreasure brings back exactly what was hidden.
    /// </summary>
    public void HideUnlockAndTreasure()
    {
        if (this._isShowUnlock)
        {
            this.lockPointTrans.gameObject.SetActive(false);
        }

        if (this._isShowTreasure)
        {
            this.treasurePointTrans.gameObject.SetActive(false);
        }
    }

    public void ShowUnlockAndTreasure()
    {
        if (this._isShowUnlock)
        {
            this.lockPointTrans.gameObject.SetActive(true);
        }

        if (this._isShowTreasure)
        {
            this.treasurePointTrans.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Moves the panel to -200, below its collapsed -98, and hides the markers and friend icons
    /// while a level detail is open.
    /// </summary>
    public void Hide4LevelDetail()
    {
        this.chapterPanel.DOAnchorPosY(-200, 0.3f).SetEase(Ease.InBack);

        this.HideUnlockAndTreasure();

        this.HideAllFriendIconScale();

        this._isLevelDetail = true;
    }

    /// <summary>
    /// The panel returns to the collapsed -98 height, not the open one; markers and icons come back
    /// 0.5 s later through the coroutine.
    /// </summary>
    public void Show4LevelDetail()
    {
        this.chapterPanel.DOAnchorPosY(-98, 0.3f).SetEase(Ease.OutBack);

        this.StartCoroutine(this.Show4LevelDetailOther());

        this._isLevelDetail = false;
    }

    private IEnumerator Show4LevelDetailOther()
    {
        yield return new WaitForSeconds(0.5f);

        this.ShowUnlockAndTreasure();

        this.ShowAllFriendIconScale();
    }

    public void HideUnlockLevelPoint()
    {
        this.lockPointTrans.gameObject.SetActive(false);
        this._isShowUnlock = false;
    }

    /// <summary>
    /// Viewport coordinates run from 0 to 1, so they are scaled by the root rect's size and lifted
    /// 30 units. Viewport (0.5, 0.25) on a 1080x1920 root gives (540, 510).
    /// </summary>
    public void ShowLevelPoint(Vector2 viewPortPos, int totalStar, int needStar)
    {
        Vector2 finalPos = new Vector2(viewPortPos.x * this._rootRect.rect.width,
                                       viewPortPos.y * this._rootRect.rect.height + 30f);

        this.lockPointTrans.gameObject.SetActive(true);
        // Zeroing anchoredPosition3D first also clears z before the 2D position is set.
        this.lockPointTrans.anchoredPosition3D = Vector3.zero;
        this.lockPointTrans.anchoredPosition = finalPos;

        this.lbUnlockStar.text = "<color=#f2a03d>" + totalStar + "</color>/" + needStar;

        // If the chapter can be unlocked, the bubble shows and the shake animations play;
        // otherwise the lock is reset to its cached position and an unrotated pose, since an
        // earlier unlock animation may have moved it.
        if (LevelInfoController.Instance.curChapter.IsCanUnlock())
        {
            this.imgUnlockBubble.gameObject.SetActive(true);

            this._lockAnimator.Play("ui_jiesuodoudong");
            this._unlockBubbleAnimtor.Play("guogongxiaoguo");
        }
        else
        {
            this.imgLock.rectTransform.anchoredPosition = this._oldImgLockPos;
            this.imgLock.rectTransform.localRotation = Quaternion.identity;

            this.imgUnlockBubble.gameObject.SetActive(false);

            this._lockAnimator.StopPlayback();
            this._unlockBubbleAnimtor.StopPlayback();
        }

        // Set only after the marker is placed, so ShowUnlockAndTreasure can show it again later.
        this._isShowUnlock = true;
    }

    public void HideTreasurePoint()
    {
        this.treasurePointTrans.gameObject.SetActive(false);
        this._isShowTreasure = false;
    }

    /// <summary>
    /// Uses the same viewport-to-canvas mapping and +30 lift as ShowLevelPoint; the bubble appears
    /// only when evaSCount reaches needSCount.
    /// </summary>
    public void ShowTreasurePoint(Vector2 viewPortPos, int evaSCount, int needSCount)
    {
        Vector2 finalPos = new Vector2(viewPortPos.x * this._rootRect.rect.width,
                                       viewPortPos.y * this._rootRect.rect.height + 30f);

        this.treasurePointTrans.gameObject.SetActive(true);
        this.treasurePointTrans.anchoredPosition3D = Vector3.zero;
        this.treasurePointTrans.anchoredPosition = finalPos;

        this.lbEvaS.text = "<color=#f2a03d>" + evaSCount + "</color>/" + needSCount;

        if (evaSCount >= needSCount)
        {
            this.imgTreasureBubble.gameObject.SetActive(true);
        }
        else
        {
            this.imgTreasureBubble.gameObject.SetActive(false);
        }
            

        this._isShowTreasure = true;
    }

    public void MoveMaskDown2Center(int targetChapterId,float delay = 0)
    {
        // The coroutine runs until its first yield, an end-of-frame wait even when delay is 0, so
        // isChanging and the target are set before it can act on them.
        this.StartCoroutine(this.MoveMaskDown2CenterCoroutine(delay));
        this.isChanging = true;
        this._targetChapterId = targetChapterId;
        LuaCavManager.TopBar.HideTopBarEffect();
    }

    /// <summary>
    /// After the optional delay and the end of the frame, it waits out any running slide, snaps the
    /// mask to -900 below the screen and slides it to 0 over 0.5 s.
    /// </summary>
    private IEnumerator MoveMaskDown2CenterCoroutine(float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        yield return new WaitForEndOfFrame();

        while (this._isMaskMoving)
        {
            yield return new WaitForSeconds(0.1f);
        }

        this.levelMask.anchoredPosition = new Vector2(0f, -900f);

        this.levelMask.DOAnchorPosY(0f, 0.5f).OnComplete(this.FinishMaskMove2Center);

        this._isMaskMoving = true;
    }

    /// <summary>
    /// Runs while the mask covers the screen. It snaps the panel shut, reloads the scene at the
    /// target chapter's level 0 and refreshes the strip and friend icons. isChanging stays true.
    /// </summary>
    private void FinishMaskMove2Center()
    {
        this._isMaskMoving = false;
        this.HideChapterPanel(false);

        MainScene.getInstance().ExitLevelScene();
        MainScene.getInstance().EnterLevelScene(this._targetChapterId, 0);

        this.UpdateChapterPanel();

        this.UpdateFriendIcon();
    }

    public void MoveMaskCenter2Up()
    {
        // The mask is snapped to centre before the wait, so it covers the screen even if a slide
        // down is still finishing.
        this.levelMask.anchoredPosition = Vector2.zero;
        LuaCavManager.TopBar.HideTopBarEffect();
        this.StartCoroutine(this.MoveMaskCenter2UpCoroutine());
    }

    private IEnumerator MoveMaskCenter2UpCoroutine()
    {
        yield return new WaitForSeconds(0.1f);

        while (this._isMaskMoving)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Slides the mask up to 900 over 0.7 s; only its completion clears isChanging.
        this.levelMask.DOAnchorPosY(900f, 0.7f).OnComplete(this.FinishMaskMove2Up);

        this._isMaskMoving = true;
    }

    private void FinishMaskMove2Up()
    {
        this._isMaskMoving = false;
        this.isChanging = false;
        LuaCavManager.TopBar.ShowTopBarEffect();
    }

    /// <summary>
    /// Loads and instantiates the prefab, parents it under this canvas and records it for
    /// HideAllTalkBubble; the caller gets the UIBubbleFollow to position.
    /// </summary>
    public UIBubbleFollow ShowTalkBubble(string prefabName)
    {
        UnityEngine.Object prefab = GameAssetManager.getInstance().LoadPrefab(prefabName, true);
        GameObject prefabGo = UnityEngine.Object.Instantiate(prefab) as GameObject;

        UIBubbleFollow uiTalk = prefabGo.GetComponent<UIBubbleFollow>();

        uGUIPlayTool.SetRectParentFrame(prefabGo.transform, base.transform, false);

        this._uiTalkList.Add(uiTalk);

        return uiTalk;
    }

    /// <summary>
    /// Groups friends by lastLevelId, up to 5 per level, with later ones skipped. Each friend's
    /// level point is mapped to canvas space like ShowLevelPoint but without the 30 lift. Only the
    /// first icon of each group is shown; the rest sit hidden at the same spot.
    /// </summary>
    public void ShowChapterFriendList(List<PlayerSimpleInfo> friendList)
    {
        this._friendIconDict.Clear();
        for (int idx = 0; idx < friendList.Count; idx++)
        {
            PlayerSimpleInfo friendInfo = friendList[idx];
            List<UIPlayerIconItem> friendIconItemList;
            if (this._friendIconDict.ContainsKey(friendInfo.lastLevelId))
            {
                friendIconItemList = this._friendIconDict[friendInfo.lastLevelId];
            }
            else
            {
                friendIconItemList = new List<UIPlayerIconItem>();
                this._friendIconDict.Add(friendInfo.lastLevelId, friendIconItemList);
            }

            if (friendIconItemList.Count >= 5)
            {
                continue;
            }
            LevelInfo levelInfo = LevelInfoController.Instance.GetLevelInfo(friendInfo.lastLevelId);
            // levelIndex is 1-based, so level index 1 maps to level point 0.
            LevelPoint levelPoint = MainScene.getInstance().GetLevelPoint(levelInfo.levelIndex - 1);
            Vector2 viewportPos = MainScene.getInstance().levelSceneCam.WorldToViewportPoint(levelPoint.GetFriendIconPos());

            Vector2 finalPos = new Vector2(viewportPos.x * this._rootRect.rect.width, viewportPos.y * this._rootRect.rect.height);

            UIPlayerIconItem playerIconItem;

            // Pool slots follow idx, so a friend skipped by the cap of 5 leaves its slot as
            // HideAllFriendIcon left it.
            if (idx < this._friendIconList.Count)
            {
                playerIconItem = this._friendIconList[idx];
                playerIconItem.gameObject.SetActive(true);
            }
            else
            {
                GameObject prefabGo = uGUIPlayTool.CloneSingleObject(this.friendIconItem.gameObject, this.friendParent);
                playerIconItem = prefabGo.GetComponent<UIPlayerIconItem>();

                this._friendIconList.Add(playerIconItem);
            }

            RectTransform rect = playerIconItem.gameObject.GetComponent<RectTransform>();

            rect.anchoredPosition3D = Vector3.zero;
            // Moving to first sibling draws each newly placed icon behind the ones placed before
            // it.
            rect.SetAsFirstSibling();
            rect.anchoredPosition = finalPos;
            playerIconItem.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

            playerIconItem.SetContent(friendInfo.playerIcon, friendInfo.playerId);

            if (GameManager.publisher == Publisher.QQClient && playerIconItem.blueVipIcon != null)
            {
                // 处理QQ登录的蓝钻
                playerIconItem.blueVipIcon.SetContent(friendInfo.blueVipInfo);
            }
            
            // friendInfo and finalPos are declared inside the loop body, so each lambda captures
            // its own friend's level and position.
            playerIconItem.AddIconEvent(() =>
            {
                this.OnClickFriendIcon(friendInfo.lastLevelId, finalPos);
            });

            // With three friends on one level, the first icon is shown with its arrow hidden, and
            // the next two are hidden and added to the list.
            if (friendIconItemList.Count > 0)
            {
                playerIconItem.gameObject.SetActive(false);
            }
            else
            {
                playerIconItem.gameObject.SetActive(true);
                playerIconItem.HideArrow();
            }

            friendIconItemList.Add(playerIconItem);

            // Once a group has two or more icons, the head's arrow shows that more are stacked
            // beneath it.
            if (friendIconItemList.Count > 1)
            {
                friendIconItemList[0].ShowArrow();
            }
        }
    }

    private void OnClickFriendIcon(int levelId, Vector2 centerPos)
    {
        // A group of one icon does nothing. The second icon's active state tells whether the group
        // is expanded.
        List<UIPlayerIconItem> friendIconItemList = this._friendIconDict[levelId];
        if (friendIconItemList.Count > 1)
        {
            UIPlayerIconItem secIcon = friendIconItemList[1];
            int step = 38;
            if (secIcon.gameObject.activeSelf)
            {
                // 全部合体
                for (int i = 0; i < friendIconItemList.Count; i++)
                {
                    UIPlayerIconItem item = friendIconItemList[i];
                    RectTransform trans = item.GetComponent<RectTransform>();
                    // Collapsing tweens every icon to the shared centre in 0.2 s; the others hide
                    // when their tween ends and the head shows its arrow.
                    if (i > 0)
                    {
                        trans.DOAnchorPos(centerPos, 0.2f).SetEase(Ease.InBack)
                             .OnComplete(() =>
                                         {
                                             item.gameObject.SetActive(false);
                                         });
                    }
                    else
                    {
                        trans.DOAnchorPos(centerPos, 0.2f).SetEase(Ease.InBack)
                             .OnComplete(() =>
                                         {
                                             item.ShowArrow();
                                         });
                    }
                }
            }
            else
            {
                // 全部打开
                Vector2 beginPos = centerPos;
                for (int i = 0; i < friendIconItemList.Count; i++)
                {
                    UIPlayerIconItem item = friendIconItemList[i];
                    RectTransform trans = item.GetComponent<RectTransform>();
                    // Icon i moves i*38 units right of the centre, so the third icon lands 76 to
                    // the right; all are activated and the head's arrow is hidden.
                    Vector2 targetPos = beginPos + Vector2.right * i * step;
                    trans.DOAnchorPos(targetPos, 0.2f).SetEase(Ease.OutBack);
                    item.gameObject.SetActive(true);
                    if (i == 0)
                    {
                        item.HideArrow();
                    }
                }
            }
        }
    }
}
