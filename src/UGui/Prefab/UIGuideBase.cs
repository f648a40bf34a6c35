/*
 * Runs the beginner guide layer over the UI. SetGuideDlgType opens the frame and decides whether
 * the black mask shows. Callers then point the arrow at a UI widget or a 3D point, lift widgets
 * onto guidePanel above the mask, and show a delayed dialog with an optional 3D character beside
 * it. Each lifted widget's old parent and sibling index wait in three parallel lists until
 * RestoreWidgets puts them back, which both DisappearArrow and HideAll do. DisappearGuide hides
 * everything and, when a model was shown, releases it and its 3D camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 新手引导层（GameManager.GuideWin）：挡点击的遮挡、黑色遮罩、指引箭头、引导对话和对话里的3D兔子
/// </summary>
public class UIGuideBase : MonoBehaviour
{
    public GameObject frame;            //引导层
    public GameObject block;            //挡住其它点击
    public GameObject black;            //黑色遮罩
    public RectTransform guidePanel;    //被引导的控件移到这里，显示在遮罩上面
    public RectTransform arrow;
    public SingleUIResponse arrowBtn;   //3D物体的引导：点箭头执行
    public GameObject dialog;
    public Text dialogText;
    public SingleUIResponse dialogBtn;
    public RectTransform talkActionAvPos;

    private GuideShowType dlgType;
    private Coroutine dialogCor;
    private Coroutine loopCor;
    private PlayerControllerSimple guideAv;

    //移到引导层的控件原来的位置
    private List<Transform> movedWidgets = new List<Transform>();
    private List<Transform> movedParents = new List<Transform>();
    private List<int> movedSiblings = new List<int>();

    void Awake()
    {
        // The dialog button's handler is set once here, while arrowBtn's handler is set per use by
        // LocateArrow3D and cleared by the other arrow methods.
        dialogBtn.ResetEvent(OnDialogClick);
        HideAll();
        frame.SetActive(false);
    }

    public void SetGuideDlgType(GuideShowType type)
    {
        dlgType = type;
        frame.SetActive(true);
        dialog.SetActive(false);
        arrow.gameObject.SetActive(false);
        // The frame always shows, but the mask only for Dialog and ShowArrow; dialog and arrow
        // stay off until SetDialog or a LocateArrow call turns them on.
        black.SetActive(type == GuideShowType.Dialog || type == GuideShowType.ShowArrow);
    }

    public void ShowGuidFrame()
    {
        frame.SetActive(true);
    }

    public void ShowBlock(bool show)
    {
        block.SetActive(show);
    }

    public void CloseBlack()
    {
        black.SetActive(false);
    }

    /// <summary>
    /// 箭头指向UI控件
    /// </summary>
    public void LocateArrow(Transform widget)
    {
        // The arrow's handler is cleared, so tapping an arrow that points at a UI widget runs
        // nothing. The world position is copied without reparenting, so after LocateArrow3D the
        // arrow stays under guidePanel.
        arrowBtn.ClearEvent();
        arrow.position = widget.position;
        arrow.gameObject.SetActive(true);
    }

    /// <summary>
    /// 箭头指向3D物体，viewportPos为物体在屏幕上的比例位置，点箭头执行onClick
    /// </summary>
    public void LocateArrow3D(Transform widget, Vector3 viewportPos, UnityAction onClick)
    {
        Rect rect = guidePanel.rect;
        arrow.SetParent(guidePanel, false);
        // Viewport (0,0)..(1,1) becomes an offset from the panel centre: (0.75, 0.5) on an 800x600
        // panel gives (200, 0). anchoredPosition is measured from the arrow's anchors, so this
        // lands on the point when they sit at the centre.
        arrow.anchoredPosition = new Vector2((viewportPos.x - 0.5f) * rect.width, (viewportPos.y - 0.5f) * rect.height);
        arrow.gameObject.SetActive(true);
        // Tapping the arrow hides it, clears its handler, lifts the block and returns moved
        // widgets before onClick runs; onClick may be null.
        arrowBtn.ResetEvent(delegate
        {
            DisappearArrow();
            if (onClick != null)
                onClick();
        });
    }

    /// <summary>
    /// 控件移到引导层，显示在遮罩上面
    /// </summary>
    public void MoveToGuidePanel(Transform widget)
    {
        // A widget already lifted is skipped, so its recorded parent stays the original one rather
        // than guidePanel.
        if (movedWidgets.Contains(widget))
            return;
        movedWidgets.Add(widget);
        movedParents.Add(widget.parent);
        movedSiblings.Add(widget.GetSiblingIndex());
        // worldPositionStays true keeps the widget where it was on screen while it moves above the
        // mask.
        widget.SetParent(guidePanel, true);
    }

    public void DisappearArrow()
    {
        arrow.gameObject.SetActive(false);
        arrowBtn.ClearEvent();
        block.SetActive(false);
        RestoreWidgets();
    }

    /// <summary>
    /// 引导对话，delayTime后出现，点击关闭
    /// </summary>
    public void SetDialog(DataDialog dialogInfo, float delayTime)
    {
        // The previous delay is stopped first, so an older SetDialog cannot switch the dialog on
        // after this one has replaced its text.
        dialogCor.StopCor(this);
        dialog.SetActive(false);
        dialogText.text = SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(dialogInfo.languageKey);
        if (dialogInfo.hasTalkAvAct)
        {
            ShowDialogAction(dialogInfo.dlgAvId, dialogInfo.talkActName, dialogInfo.dlgAvEmotionId);
        }
        dialogCor = StartCoroutine(ShowDialogDelay(delayTime));
    }

    private IEnumerator ShowDialogDelay(float delayTime)
    {
        // With no positive delay, the dialog shows before StartCoroutine returns, since a
        // coroutine runs up to its first yield at once.
        if (delayTime > 0f)
        {
            yield return new WaitForSeconds(delayTime);
        }
        dialog.SetActive(true);
        dialogCor = null;
    }

    private void OnDialogClick()
    {
        dialog.SetActive(false);
        // A click only hides the dialog and reports it through GuideEventSender; the 3D character
        // and mask stay as they are.
        GuideEventSender.SendSpriteCloseEvt();
    }

    /// <summary>
    /// 对话旁的兔子做动作和表情
    /// </summary>
    public void ShowDialogAction(int avId, string actName, int emotionId)
    {
        guideAv = UI3dModelManager.GetInstance().GetGuidePopUpAvatarOnly(avId);
        guideAv.gameObject.SetActive(true);

        Camera cmr3d = GameManager.HomelandWin.OpenUI3DCamera(UICamera3DType.PopUI);
        guideAv.transform.position = BpUtil.Point2dTo3d(talkActionAvPos, GameManager.HomelandWin.cmr2D, cmr3d);
        // The model sits at talkActionAvPos's point, carried from the 2D UI camera into the pop-up
        // 3D camera's space, turned 180 degrees about Y.
        guideAv.transform.eulerAngles = Vector3.up * 180;
        // Empty or "0" means no action, and a boss model idles instead of playing actName; the
        // emotion is set either way.
        if (!string.IsNullOrEmpty(actName) && actName != "0")
        {
            if (guideAv.IsBoss())
                guideAv.BossIdle();
            else
                guideAv.ani.Play(actName);
        }
        guideAv.ShowGuideEmotion(emotionId);
    }

    /// <summary>
    /// 每隔delay秒重复一次动作
    /// </summary>
    public void ShowGuideLoopAction(string actName, float delay)
    {
        loopCor.StopCor(this);
        loopCor = StartCoroutine(LoopAction(actName, delay));
    }

    private IEnumerator LoopAction(string actName, float delay)
    {
        // Repeats until ShowGuideLoopAction or HideAll replaces it; while the model is gone or has
        // no animator, each pass only waits.
        while (true)
        {
            if (guideAv && guideAv.ani)
            {
                guideAv.ani.Play(actName);
            }
            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// 关闭整个引导层
    /// </summary>
    public void DisappearGuide()
    {
        HideAll();
        frame.SetActive(false);
        // The model and pop-up camera are released only when a model was shown, so a guide without
        // a dialog action leaves that camera alone.
        if (guideAv)
        {
            UI3dModelManager.GetInstance().InactiveGuideModel();
            GameManager.HomelandWin.CloseUI3DCamera(UICamera3DType.PopUI);
            guideAv = null;
        }
    }

    private void HideAll()
    {
        dialogCor.StopCor(this);
        loopCor.StopCor(this);
        dialogCor = null;
        loopCor = null;
        dialog.SetActive(false);
        arrow.gameObject.SetActive(false);
        arrowBtn.ClearEvent();
        block.SetActive(false);
        black.SetActive(false);
        RestoreWidgets();
    }

    private void RestoreWidgets()
    {
        for (int i = 0; i < movedWidgets.Count; i++)
        {
            Transform widget = movedWidgets[i];
            // Unity's null check is false for destroyed objects, so a widget or parent destroyed
            // while lifted is dropped without being restored.
            if (widget && movedParents[i])
            {
                widget.SetParent(movedParents[i], true);
                // SetParent puts the widget last among its siblings, so its old index is set
                // afterwards; if the parent's children changed meanwhile, that index can give a
                // different order.
                widget.SetSiblingIndex(movedSiblings[i]);
            }
        }
        movedWidgets.Clear();
        movedParents.Clear();
        movedSiblings.Clear();
    }
}
