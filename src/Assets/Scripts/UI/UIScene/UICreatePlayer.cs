/*
 * Character-creation screen. It prefills a name, slides the name input into view, and sends the
 * chosen name to the server. It also places a guide avatar in a 3D camera over a 2D anchor for
 * guide dialogs. `_instance` exposes the live screen to other code: it is set in `Awake` and
 * cleared in `CloseOnRender`. Clicking create disables the button until `ResetInput` re-enables
 * it. `HideInput` slides the input away and then pops the canvas. `ShowDialogAction` turns on the
 * `LateUpdate` repositioning that keeps the avatar pinned to `talkActionAvPos`.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 选角色的ui界面
/// 涉及一个动画和弹窗引导
/// </summary>
public class UICreatePlayer : UIScriptBase
{
    public UnityEngine.UI.InputField playerNameInput;
    public RectTransform inputTrans;
    public SingleUIResponse btnRandom;
    public SingleUIResponse btnCreate;
    public UnityEngine.UI.Text    lbTalk;

    private static UICreatePlayer _instance;

    /// <summary>
    /// Returns null before `Awake` has run and after the screen closes.
    /// </summary>
    public static UICreatePlayer getInstance()
    {
        return _instance;
    }

    protected override void Awake()
    {
        _instance = this;
        btnRandom.AddEvent(OnBtnRandomClick);
        btnCreate.AddEvent(OnBtnCreateClick);
        // The App Store publisher leaves the field as it is, TMGP uses the SDK nickname, and every
        // other publisher uses the player's random name.
        if (GameManager.publisher == Publisher.APPSTORE_BP)
        {
        }
        else if (GameManager.publisher == Publisher.TMGP)
        {
            playerNameInput.text = BpBridge.getInstance().sdkNickname;
        }
        else
        {
            playerNameInput.text = GameManager._Player.RandomName;
        }

        base.Awake();
    }

    void Start()
    {
        GameManager.PopWin.CloseBackBtn();
        // The input slides up to y = 0 over half a second with an overshoot ease.
        inputTrans.DOAnchorPosY(0f, 0.5f).SetEase(Ease.OutBack);

        GuideEventSender.SendCanvasOpenEvt(UIRootType.CreatePlayer);
    }

    void Update()
    {}

    protected override void CloseOnRender()
    {
		// Stops the avatar tracking and releases the static instance before the base close runs.
		lateUpdate = false;
		_instance = null;
        base.CloseOnRender();

        GuideEventSender.SendCanvasCloseEvt(UIRootType.CreatePlayer);

		// Hides the guide model and closes the 3D camera that `ShowDialogAction` opened.
		UI3dModelManager.GetInstance().InactiveGuideModel();
		GameManager.HomelandWin.CloseUI3DCamera(UICamera3DType.PopUI);
    }

    void OnBtnRandomClick()
    {
        Message_Login.SendRoleNameRandomMessage();
    }

    void OnBtnCreateClick()
    {
        if (GameManager.publisher == Publisher.APPSTORE_BP)
        {
            Message_Login.SendChangeNameMessage(playerNameInput.text);
        }
        else
        {
            Message_Login.SendChangeNameMessage(playerNameInput.text);
        }
        // Disabling the button component blocks repeated submissions until `ResetInput` is called.
        btnCreate.enabled = false;
    }

    public void ResetInput()
    {
        btnCreate.enabled = true;
    }

    public void UpdatePlayerNameInput()
    {
        playerNameInput.text = GameManager._Player.RandomName;
    }

    public void HideInput()
    {
        // The input slides down to y = -160, and only after that does it pop the canvas and show
        // the top bar.
        inputTrans.DOAnchorPosY(-160f, 0.5f).SetEase(Ease.InBack).OnComplete(FinishHideInput);
    }

    void FinishHideInput()
    {
        LuaCavManager.PopCavNode(1);
        LuaCavManager.TopBar.ShowTopBar();
    }

    public UnityEngine.Transform talkActionAvPos;

    public void    ShowBubble()
    {
        lbTalk.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById("create_char");
        Vector3 pos3d = ModelObjectController.Instance.GetCurrent().transform.position;
        RectTransform rootTrans = transform.parent.GetComponent<RectTransform>();
        Vector2 pos2d = Camera.main.WorldToViewportPoint(pos3d);
        Vector2 diaPos = new Vector2(pos2d.x*rootTrans.rect.width-100f, pos2d.y*rootTrans.rect.height+280f);
    }

    PlayerControllerSimple guideAv;
    int lastGuideAvId;
    Coroutine loopCor = null;
    Camera AvCmr3d;
    public void ShowDialogAction(int avId, string actName, int emotionId)
    {
        // The cached avatar is reused while the id stays the same. A new id, or a destroyed
        // avatar, fetches a fresh one.
        if (lastGuideAvId != avId || guideAv == null)
        {
            guideAv = UI3dModelManager.GetInstance().GetGuidePopUpAvatarOnly(avId);
            lastGuideAvId = avId;        
        }
        guideAv.Visible(false);
        guideAv.Visible(true);

        AvCmr3d = GameManager.HomelandWin.OpenUI3DCamera(UICamera3DType.PopUI);
        // Maps the 2D anchor `talkActionAvPos` through the 2D and 3D cameras to a world position
        // for the avatar.
        guideAv.transform.position = talkActionAvPos.Point2dTo3d(GameManager.HomelandWin.cmr2D, AvCmr3d);
        guideAv.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
        // Normal avatars are turned 180 degrees about Y, and boss avatars are set to 104 degrees
        // instead.
        guideAv.transform.eulerAngles = Vector3.up * 180;
        if (guideAv.IsBoss())
        {
            guideAv.transform.eulerAngles = new Vector3(0,104,0);
        }
        // An action name of `0` plays no animation. Bosses always go to their idle instead of the
        // named clip.
        if (actName != "0")
        {
            if (guideAv.IsBoss())
                guideAv.BossIdle();
            else
                guideAv.ani.Play(actName);
        }
        guideAv.ShowGuideEmotion(emotionId);
        // Starts the periodic repositioning in `LateUpdate`.
        lateUpdate = true;
    }

    public void ShowGuideLoopAction(string actName, float delay)
    {
        // Stops any earlier loop so that only one looping action runs at a time.
        this.StopCor(loopCor);
        loopCor = StartCoroutine(LoopAction(actName, delay));
    }

    private IEnumerator LoopAction(string actName, float delay)
    {
        while(true)
        {
            // Skips playback while no avatar or animator exists, but keeps waiting, so playback
            // resumes once one appears.
            if(guideAv && guideAv.ani)
            {
                guideAv.ani.Play(actName);
            }
            yield return new WaitForSeconds(delay);
        }
    }

    bool lateUpdate = false;
    float lateUpdateTicks=0;
    void LateUpdate()
    {
        if (!lateUpdate) return;

        lateUpdateTicks += Time.deltaTime;

        // Repositions about every 0.1 seconds rather than every frame. At 60 fps that is roughly
        // every seventh frame, after which the counter resets.
        if (lateUpdateTicks > 0.1f)
        {
            if (AvCmr3d)
            {
                if (guideAv != null && guideAv.gameObject.activeSelf)
                {
                    guideAv.transform.position = talkActionAvPos.Point2dTo3d(GameManager.HomelandWin.cmr2D, AvCmr3d);
                }
            }
            lateUpdateTicks = 0;
        }
    }
}
