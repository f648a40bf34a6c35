/*
 * Runs the in-race tutorial steps that are set up as DataGuide records. ShowGuide looks up a guide
 * id and sets which of the jump and nitro buttons can be used. For the Immediate pause type it
 * also pauses the race and shows the prompt, either at once or after an animator clip, by moving
 * the targeted control onto the guide canvas cavGuideTrans. It can also move the nearest obstacle
 * onto the Guide3D layer and the nitro slider onto the canvas. DoGuide is reached from a screen
 * tap while time is stopped, or from other callers; it resumes the race and puts each moved object
 * back from the parents, sibling indexes and layer saved in fields, so a shown guide must be
 * finished before another one moves the same control.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// The public fields hold the state of the current step. instance is assigned in Awake, so
/// getInstance returns null until this component has woken.
/// </summary>
public class GuideManager : MonoBehaviour
{
    private enum PauseType
    {
        Immediate = 0,
        Tween = 1
    }

    private enum UnlockBtnType
    {
        ALL,
        Jump,
        Nitro,
        None
    }

    #region Unity Inspector
    public GameObject guideTalkStart;
    public GameObject guideTalkJump;
    public GameObject guideTalkNitro;

    public GameObject guideTalkLeft;
    public GameObject guideTalkRight;
    public RectTransform guideTalkRelease;

    public RectTransform cavGuideTrans;
    public RectTransform cavArrowTrans;
    public Animator[] guideAnimatorArr;

    public RectTransform btnStartTrans;
    public RectTransform btnJumpTrans;
    public RectTransform btnNitroTrans;
    public RectTransform nitroSlideTrans;

    public RectTransform curveTrans;
    public RectTransform btnLeftTrans;
    public RectTransform btnRightTrans;
    public RectTransform leftPerfectTrans;
    public RectTransform rightPerfectTrans;
    public UIGuideFinger leftGuideFinger;
    public UIGuideFinger rightGuideFinger;
    public Text screenTxt;
    public SingleUIResponse btnScreen;
    #endregion

    #region Properties
    private static GuideManager instance;
    public bool isInGuide;
    public bool canGuideClick;
    public bool isCurveGuide;
    public int curGuideId;
    public bool isLongTap;
    public FingerTouchType curFingerType;
    public FingerPosType curFingerPosType;
    public bool isJumpGapLimit;
    #endregion

    #region Variables
    /// <summary>
    /// Saved parent and sibling index of whichever control DoShowGuideBtn last moved onto the guide
    /// canvas. The start, jump, nitro and curve controls all share this one slot, and
    /// DoHideGuideBtn reads it back.
    /// </summary>
    Transform _oldParentGuideBtn;
    int _oldSiblingIndexGuideBtn;
    Transform _oldParentQte;
    int _oldSiblingIndexQte;
    Transform _oldParentNitroSlide;
    int _oldSiblingIndexNitroSlide;
    ObstacleModelBase _guideObsModel;
    int _oldObsLayer;
    /// <summary>
    /// Next entry of guideAnimatorArr to play. It only grows, so each animator is used at most once
    /// for the life of this component.
    /// </summary>
    int _curGuideAnimatorIndex;
    PlayerInput _playerInput;

    /// <summary>
    /// Id of the last completed guide. ShowGuide ignores a repeat of it unless the repeat is
    /// forced.
    /// </summary>
    private int _lastPassedGuide;
    #endregion

    #region Public Functions
    public static GuideManager getInstance(){
        return instance;
    }
    #endregion

    #region Unity Events
    void Awake()
    {
        // Registers this component as the singleton and hides every guide visual, so nothing shows
        // until ShowGuide runs. The screen button's pointer-down handler is wired once here.
        instance = this;
        cavGuideTrans.gameObject.SetActive(false);
        cavArrowTrans.gameObject.SetActive(false);
        _lastPassedGuide = 0;

        btnScreen.AddEvent(OnBtnScreenDown, EventTriggerType.PointerDown);

        guideTalkStart.SetActive(false);
        guideTalkJump.SetActive(false);
        guideTalkNitro.SetActive(false);
        guideTalkLeft.SetActive(false);
        guideTalkRight.SetActive(false);
        guideTalkRelease.gameObject.SetActive(false);

        for (int i = 0; i < guideAnimatorArr.Length; i++)
        {
            guideAnimatorArr[i].gameObject.SetActive(false);
        }

        _curGuideAnimatorIndex = 0;
    }
    void Start()
    {
        screenTxt.text = ConfigDataModel.getInstance().GetBpWordById("tip_guide_desc_1");
    }

    public void DoStart()
    {
        // Caches the local player's PlayerInput, so this must run after RaceScene has created the
        // player controller.
        _playerInput = RaceScene.getInstance().GetYourPlayerController().transform.GetComponent<PlayerInput>();
    }
    #endregion

    #region Guide Method
    /// <summary>
    /// Special ids: -1 only clears isLongTap, and -2 unlocks both buttons without showing anything.
    /// isAnimator plays the next guide animator first and shows the prompt 1.3 s later.
    /// </summary>
    public void ShowGuide(int guideId, bool isForceLongTap = false, bool isAnimator = false)
    {
        if (guideId == -1)
        {
            isLongTap = false;
            return;
        }
        if (!isForceLongTap && _lastPassedGuide == guideId)
        {
            return;
        }
        else
        {
            if (guideId == -2)
            {
                UIRacePlayerController.Instance.UnlockJumpBtn();
                UIRacePlayerController.Instance.UnlockNitroBtn();
                return;
            }
        }

        // An id with no config returns here before any state is touched.
        DataGuide guideData = ConfigDataModel.getInstance().GetGuide(guideId);
        if (guideData == null)
        {
            return;
        }

        curGuideId = guideId;
        // Clears the pulsing text and screen button left by a previous step. canGuideClick stays
        // false until DoShowGuideBtn has finished, so input waits for the prompt.
        ScreenTextAnimationStop();
        btnScreen.Visiable = false;
        isInGuide = true;
        canGuideClick = false;
        cavGuideTrans.gameObject.SetActive(true);

        //解锁相应按钮
        if (guideData.unlockBtnType == (int)UnlockBtnType.ALL)
        {
            // ALL unlocks both buttons, while Jump or Nitro unlocks that one and locks the other.
            // None, or any other value, leaves both buttons as they are.
            UIRacePlayerController.Instance.UnlockJumpBtn();
            UIRacePlayerController.Instance.UnlockNitroBtn();
        }
        else if (guideData.unlockBtnType == (int)UnlockBtnType.Jump)
        {
            UIRacePlayerController.Instance.UnlockJumpBtn();
            UIRacePlayerController.Instance.LockNitroBtn();
        }
        else if (guideData.unlockBtnType == (int)UnlockBtnType.Nitro)
        {
            UIRacePlayerController.Instance.LockJumpBtn();
            UIRacePlayerController.Instance.UnlockNitroBtn();
            UIRacePlayerController.Instance.ShowNitroBar();
        }

        // For any other pauseType the race is not paused here and no prompt is shown.
        if (guideData.pauseType == (int)PauseType.Immediate)
        {
            SingletonBase<RaceManager>.getInstance().PauseRace4Guide(true);

            if (isAnimator)
            {
                for (int i = 0; i < guideAnimatorArr.Length; i++)
                {
                    guideAnimatorArr[i].gameObject.SetActive(false);
                }

                // Example: with three animators, the first three animated guides each play one
                // clip. From the fourth on, the prompt is shown at once and every animator stays
                // hidden.
                if (_curGuideAnimatorIndex < guideAnimatorArr.Length)
                {
                    guideAnimatorArr[_curGuideAnimatorIndex].gameObject.SetActive(true);
                    _curGuideAnimatorIndex += 1;

                    // The speech bubbles stay hidden while the clip plays, and the coroutine shows
                    // the prompt afterwards.
                    guideTalkStart.SetActive(false);
                    guideTalkJump.SetActive(false);
                    guideTalkNitro.SetActive(false);
                    guideTalkLeft.SetActive(false);
                    guideTalkRight.SetActive(false);
                    guideTalkRelease.gameObject.SetActive(false);
                    StartCoroutine(ShowGuideBtn(guideData));
                }
                else
                {
                    DoShowGuideBtn(guideData);
                }
            }
            else
            {
                DoShowGuideBtn(guideData);
            }
        }

        if (guideData.highlightObs == 1)
        {
            // Remembers the nearest obstacle's layer before switching it to Guide3D; DoGuide
            // restores that layer.
            _guideObsModel = SingletonBase<ObstacleManager>.getInstance().GetNearestObs(RaceScene.getInstance().GetYourPlayerController().transform.position);
            _oldObsLayer = _guideObsModel.gameObject.layer;
            _guideObsModel.SetLayer4Guide(LayerMask.NameToLayer("Guide3D"));
        }
        if (guideData.highlightNitroSlide == 1)
        {
            // The slider's parent and index are saved so that DoGuide can put it back in the same
            // place in the hierarchy.
            _oldParentNitroSlide = nitroSlideTrans.parent;
            _oldSiblingIndexNitroSlide = nitroSlideTrans.GetSiblingIndex();
            nitroSlideTrans.SetParent(cavGuideTrans);
            UIRacePlayerController.Instance.ShowNitroBar();
            UIRacePlayerController.Instance.ShowNitroUI();
        }
        // curveAct 1 turns curve mode on and 2 or 3 turn it off; any other value keeps the
        // previous mode. In curve mode DoGuide leaves the guide canvas and the curve control where
        // they are.
        if (guideData.curveAct == 1)
        {
            isCurveGuide = true;
        }
        else if (guideData.curveAct == 2)
        {
            isCurveGuide = false;
        }
        else if (guideData.curveAct == 3)
        {
            isCurveGuide = false;
        }

        // Cleared for every guide that is shown; only DoGuide for guide 200203 sets it.
        isJumpGapLimit = false;
    }

    public void DoGuide(int guideId = 0)
    {
        // 0 means the current guide. If the guide canvas is already hidden, the call does nothing,
        // so a second call for a finished guide has no effect.
        if (guideId == 0)
        {
            guideId = curGuideId;
        }
        // This is set before the config and canvas checks, so it stays set even when those checks
        // make DoGuide return.
        if (guideId == 200203)
        {
            isJumpGapLimit = true;
        }

        DataGuide guideData = ConfigDataModel.getInstance().GetGuide(guideId);
        if (guideData == null)
        {
            return;
        }

        if (cavGuideTrans.gameObject.activeSelf == false)
        {
            return;
        }
        // Recorded so that ShowGuide will not replay this id.
        _lastPassedGuide = guideId;
        isInGuide = false;
        curGuideId = 0;
        // The race resumes before the controls are moved back to their original parents.
        SingletonBase<RaceManager>.getInstance().ResumeRace(true);
        DoHideGuideBtn(guideData);

        if (!isCurveGuide)
        {
            cavGuideTrans.gameObject.SetActive(false);
        }

        // Uses the same config flags as ShowGuide did for this id, so only what was moved is
        // restored.
        if (guideData.highlightObs == 1)
        {
            _guideObsModel.SetLayer4Guide(_oldObsLayer);
            _guideObsModel = null;
        }
        if (guideData.highlightNitroSlide == 1)
        {
            nitroSlideTrans.SetParent(_oldParentNitroSlide);
            nitroSlideTrans.SetSiblingIndex(_oldSiblingIndexNitroSlide);
        }
    }
    #endregion

    #region Show Hide Btn
    /// <summary>
    /// With showFinger 0 it offers a full-screen tap button with pulsing text. Otherwise it moves
    /// the control named by fingerPosType onto the guide canvas and shows the arrow, a finger and
    /// the matching bubble: the left finger for nitro and left curve, the right finger for start,
    /// jump and right curve. It ends by setting canGuideClick.
    /// </summary>
    void DoShowGuideBtn(DataGuide guideData)
    {
        guideTalkStart.SetActive(false);
        guideTalkJump.SetActive(false);
        guideTalkNitro.SetActive(false);
        guideTalkLeft.SetActive(false);
        guideTalkRight.SetActive(false); 
        guideTalkRelease.gameObject.SetActive(false);
        curFingerType = (FingerTouchType)guideData.fingerType;
        curFingerPosType = (FingerPosType)guideData.fingerPosType;

        if (guideData.showFinger == 0)
        {
            btnScreen.Visiable = true;
            ScreenTextAnimationStart();
        }
        else
        {
            if (curFingerPosType == FingerPosType.None)
            {
                //不进二级引导
            }
            else if (curFingerPosType == FingerPosType.Start)
            {
                _oldParentGuideBtn = btnStartTrans.parent;
                _oldSiblingIndexGuideBtn = btnStartTrans.GetSiblingIndex();
                btnStartTrans.SetParent(cavGuideTrans);

                cavArrowTrans.gameObject.SetActive(true);
                leftGuideFinger.HideFinger();
                rightGuideFinger.ShowFinger(curFingerPosType, curFingerType);
                guideTalkStart.SetActive(true);
            }
            else if (curFingerPosType == FingerPosType.Jump)
            {
                _oldParentGuideBtn = btnJumpTrans.parent;
                _oldSiblingIndexGuideBtn = btnJumpTrans.GetSiblingIndex();
                btnJumpTrans.SetParent(cavGuideTrans);

                cavArrowTrans.gameObject.SetActive(true);
                leftGuideFinger.HideFinger();
                rightGuideFinger.ShowFinger(curFingerPosType, curFingerType);
                guideTalkJump.SetActive(true);
            }
            else if (curFingerPosType == FingerPosType.Nitro)
            {
                _oldParentGuideBtn = btnNitroTrans.parent;
                _oldSiblingIndexGuideBtn = btnNitroTrans.GetSiblingIndex();
                btnNitroTrans.SetParent(cavGuideTrans);

                // Nitro is only added when the trigger button is disabled.
                if (!UIRacePlayerController.Instance.nitroModule_Imp.triggerBtn.enabled)
                {
                    UIRacePlayerController.Instance.nitroModule_Imp.CollectNitro(50, false);//增加一半氮气
                }

                cavArrowTrans.gameObject.SetActive(true);
                rightGuideFinger.HideFinger();
                leftGuideFinger.ShowFinger(curFingerPosType, curFingerType);
                guideTalkNitro.SetActive(true);
            }
            else if (curFingerPosType == FingerPosType.Left)
            {
                // For this guide id the curve control is not moved; CurveBtnUp4Guide is called
                // instead.
                if (guideData.guideId != 102198)
                {
                    _oldParentGuideBtn = curveTrans.parent;
                    _oldSiblingIndexGuideBtn = curveTrans.GetSiblingIndex();
                    curveTrans.SetParent(cavGuideTrans);
                }
                else
                {
                    UIRacePlayerController.Instance.CurveBtnUp4Guide();
                }

                cavArrowTrans.gameObject.SetActive(true);
                rightGuideFinger.HideFinger();
                leftGuideFinger.ShowFinger(curFingerPosType, curFingerType);
                guideTalkLeft.SetActive(true);
            }
            else if (curFingerPosType == FingerPosType.Right)
            {
                if (guideData.guideId != 102199)
                {
                    _oldParentGuideBtn = curveTrans.parent;
                    _oldSiblingIndexGuideBtn = curveTrans.GetSiblingIndex();
                    curveTrans.SetParent(cavGuideTrans);
                }
                else
                {
                    UIRacePlayerController.Instance.CurveBtnUp4Guide();
                }

                cavArrowTrans.gameObject.SetActive(true);
                leftGuideFinger.HideFinger();
                rightGuideFinger.ShowFinger(curFingerPosType, curFingerType);
                guideTalkRight.SetActive(true);
            }
        }

        // Long-tap guides set isLongTap, except for the four listed ids. Nothing here clears it
        // for other touch types; only RELEASE or ShowGuide(-1) does.
        if (curFingerType == FingerTouchType.LONG_TAP && guideData.guideId != 100599 && guideData.guideId != 100699 && guideData.guideId != 102198 && guideData.guideId != 102199)
        {
            isLongTap = true;
        }

        // Release steps blank the screen text; every other step restores the tip text.
        if (curFingerType == FingerTouchType.RELEASE)
        {
            isLongTap = false;
            screenTxt.text = string.Empty;
        }
        else
        {
            screenTxt.text = ConfigDataModel.getInstance().GetBpWordById("tip_guide_desc_1");
        }

        canGuideClick = true;
    }

    System.Collections.IEnumerator ShowGuideBtn(DataGuide guideData)
    {
        
        // Delays the prompt so the animator clip can play first.
        yield return StartCoroutine(BpUtil.WaitForRealSeconds(1.3f));
        
        DoShowGuideBtn(guideData);
    }

    void DoHideGuideBtn(DataGuide guideData)
    {
        // Undoes DoShowGuideBtn for the same config, using the parent slot saved there.
        FingerTouchType fingerType = (FingerTouchType)guideData.fingerType;
        FingerPosType fingerPosType = (FingerPosType)guideData.fingerPosType;
        
        guideTalkRelease.gameObject.SetActive(false);
        guideTalkLeft.SetActive(false);
        guideTalkRight.SetActive(false);


        // Full-screen tap case: stops the button and the pulsing. For Left or Right, the curve
        // control is also returned to the saved parent.
        if (guideData.showFinger == 0)
        {
            btnScreen.Visiable = false;
            ScreenTextAnimationStop();

            if (fingerPosType == FingerPosType.Left)
            {
                curveTrans.SetParent(_oldParentGuideBtn);
                curveTrans.SetSiblingIndex(_oldSiblingIndexGuideBtn);
                HideGuideArrow();
            }
            else if (fingerPosType == FingerPosType.Right)
            {
                curveTrans.SetParent(_oldParentGuideBtn);
                curveTrans.SetSiblingIndex(_oldSiblingIndexGuideBtn);
                HideGuideArrow();
            }
        }
        else
        {
            if (fingerPosType == FingerPosType.None)
            {
                //nothing
            }
            else if (fingerPosType == FingerPosType.Start)
            {
                btnStartTrans.SetParent(_oldParentGuideBtn);
                btnStartTrans.SetSiblingIndex(_oldSiblingIndexGuideBtn);
                HideGuideArrow();
            }
            else if (fingerPosType == FingerPosType.Jump)
            {
                btnJumpTrans.SetParent(_oldParentGuideBtn);
                btnJumpTrans.SetSiblingIndex(_oldSiblingIndexGuideBtn);
                HideGuideArrow();
            }
            else if (fingerPosType == FingerPosType.Nitro)
            {
                btnNitroTrans.SetParent(_oldParentGuideBtn);
                btnNitroTrans.SetSiblingIndex(_oldSiblingIndexGuideBtn);
                HideGuideArrow();
            }
            else if (fingerPosType == FingerPosType.Left)
            {
                // In curve mode the curve control stays on the canvas. The release bubble is
                // placed over the perfect marker and then moved 110 units up in anchored
                // coordinates.
                if (!isCurveGuide)
                {
                    curveTrans.SetParent(_oldParentGuideBtn);
                    curveTrans.SetSiblingIndex(_oldSiblingIndexGuideBtn);
                }
                HideGuideArrow();

                guideTalkRelease.gameObject.SetActive(true);
                guideTalkRelease.transform.position = leftPerfectTrans.transform.position;
                guideTalkRelease.anchoredPosition += new Vector2(0, 110);
            }
            else if (fingerPosType == FingerPosType.Right)
            {
                if (!isCurveGuide)
                {
                    curveTrans.SetParent(_oldParentGuideBtn);
                    curveTrans.SetSiblingIndex(_oldSiblingIndexGuideBtn);
                }
                HideGuideArrow();

                guideTalkRelease.gameObject.SetActive(true);
                guideTalkRelease.transform.position = rightPerfectTrans.transform.position;
                guideTalkRelease.anchoredPosition += new Vector2(0, 110);
            }
        }
    }

    void HideGuideArrow()
    {
        cavArrowTrans.gameObject.SetActive(false);
    }
    #endregion

    #region Helper Method
    public void LockBtn()
    {
        // Sends OnBtnJumpUp to the player object first, so a held jump is released before the
        // buttons lock.
        RaceScene.getInstance().GetYourPlayerController().gameObject.SendMessage("OnBtnJumpUp");
        UIRacePlayerController.Instance.LockJumpBtn();
        UIRacePlayerController.Instance.LockNitroBtn();
    }

    public void HideNitroBar()
    {
        UIRacePlayerController.Instance.HideNitroBar();
    }
    #endregion

    #region Private Methods
    void ScreenTextAnimationStart()
    {
        // SetUpdate(true) runs the tweens on unscaled time, so the text keeps pulsing while
        // paused. Each loop fades to 0.3 alpha and scales to 0.9 over 0.6 s, then reverses,
        // without end.
        screenTxt.DOFade(0.3f, 0.6f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
        screenTxt.rectTransform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.6f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
    }

    void ScreenTextAnimationStop()
    {
        // Killing the tweens leaves their values half-way, so the scale and colour are reset
        // explicitly.
        screenTxt.DOKill();
        screenTxt.rectTransform.DOKill();

        screenTxt.rectTransform.localScale = Vector3.one;
        screenTxt.color = Color.white;
    }

    void OnBtnScreenDown()
    {
        if (isInGuide)
        {
            // Taps only finish the guide once Time.timeScale is 0. Taps that arrive before the
            // pause has taken effect are ignored.
            if (Time.timeScale == 0)
            {
                GuideManager.getInstance().DoGuide();
            }
            else
            {
                //还在暂停前响应点击，不处理
            }
        }
    }
    #endregion
}
