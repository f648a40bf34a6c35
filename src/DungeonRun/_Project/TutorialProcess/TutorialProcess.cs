/*
 * Tutorial steps built on ProcessEventLister. ButtonEvtCallTutorial marks that an arrow is awaited
 * and asks the background scene, the level map or the open canvas for the target widget. A later
 * SetGuideArrowWidget event then either moves that widget into the guide panel or places the guide
 * arrow on it. DialogTutorial shows a configured dialog. In both classes, onEventProcess runs when
 * the event that created the step is fired again.
 */
using UnityEngine;
using System;

public class ButtonEvtCallTutorial : ProcessEventLister {
    /// <summary>
    /// Set by FindWidget and cleared after the first SetGuideArrowWidget event, so each search
    /// takes only one widget answer.
    /// </summary>
    private bool mTryFindArrow = false;

    private UIRootType rootType;
    private string modulePath;
    private string widgetPath;
    public Action onEventProcess;

    public ButtonEvtCallTutorial(DataRookieGuide guideInfo) : base(guideInfo.GetGuideEvent()) {
        rootType = (UIRootType)guideInfo.guideUiRoot;
        modulePath = guideInfo.guideUiModule;
        widgetPath = guideInfo.guideUiWidget;
    }

    public void FindWidget() {
        mTryFindArrow = true;
        if ( LuaCavManager.Current == null || rootType == UIRootType.Backgroud)
        {
           // For a comma-separated path, only the first name is highlighted; for example "a,b"
           // highlights "a".
           var nameArray = widgetPath.Split(',');
            if(nameArray.Length > 1)
            {
                MainScene.getInstance().HighlightBgButton(nameArray[0]);
            }
            else
                MainScene.getInstance().HighlightBgButton(widgetPath);
		}
        else {
            // Top-bar targets start no lookup, so mTryFindArrow stays set.
            if (rootType == UIRootType.TopBar) {
                // notch out
            }
            else if (modulePath == "Level3d") {
				// On the 3D level map the widget path is a level number; a non-numeric path makes
				// Int32.Parse throw FormatException.
				MainScene.getInstance ().HighlightLevelPoint (Int32.Parse(widgetPath));
            }
            else {
                var cav = LuaCavManager.Current;
                cav.FindCanvasWidget(modulePath, widgetPath);
            }
        }
    }

    private void SetArrowDialog(Transform widget) {
        GameManager.GuideWin.ShowBlock(true);
        GameManager.GuideWin.SetGuideDlgType(GuideShowType.ShowArrow);
        var cacheTrans = widget;
        
        if ( modulePath == "Level3d" )
        {
            // 3D targets are converted to viewport coordinates with the camera that renders them,
            // and clicking the arrow runs that scene's own click handling.
            Vector3 screenPos = MainScene.getInstance().levelSceneCam.WorldToViewportPoint( widget.position );
            GameManager.GuideWin.LocateArrow3D( widget, screenPos, () => {
                MainScene.getInstance().OnLevelPointClick( cacheTrans.name, false );
				MainScene.getInstance().ResetLevelPoint( cacheTrans );
            } );
        }
        else if ( modulePath == "Endless" ) {
            // The Endless target drops the blocker and shows the background guide button, and its
            // arrow opens the screen through GameHomeland.OnCakeEnter.
            GameManager.GuideWin.ShowBlock( false );
            Vector3 screenPos = MainScene.getInstance().homeCam.WorldToViewportPoint( widget.position );
            GameManager.GuideWin.CloseBlack();
            LuaCavManager.BG.ShowGuideBtn();
            GameManager.GuideWin.LocateArrow3D( widget, screenPos, () => {
                GameHomeland.Ghl.OnCakeEnter();
            } );
        }
        else {        
            GameManager.GuideWin.LocateArrow( widget );
        }
    }

    private void MoveWidgetToGuidePanel(Transform widget) {
        GameManager.GuideWin.MoveToGuidePanel(widget);
    }

    public override void Destroy() {
        base.Destroy();
        // The arrow is hidden after unregistering, so a destroyed step leaves no arrow on screen.
        GameManager.GuideWin.DisappearArrow();
    }

    public override void ProcessEvent(DalsarexEvent evt) {
        // Arrow events are taken only while a search is pending; otherwise, an event equal to
        // originEvt runs onEventProcess.
        if(evt.eventType == DalsarexEventType.SetGuideArrowWidget && mTryFindArrow) {
            SetGuideArrowWidgetAgrs args = (SetGuideArrowWidgetAgrs)evt.args;
            if (args.justMove) {
                MoveWidgetToGuidePanel(args.widget);
            }
            else {
                SetArrowDialog(args.widget);
            }
            mTryFindArrow = false;
        }
        else if (originEvt.EventEquals(evt) && onEventProcess != null) {
            onEventProcess();
        }
    }
}

public class DialogTutorial : ProcessEventLister
{
    private DataDialog dialogInfo;
    public Action onEventProcess;
    public RectTransform dialogRect;
    private float delayTime;
    /// <summary>
    /// Dialog data is fetched when the step is built, and OpenDialog later shows it with delayTime.
    /// </summary>
    public DialogTutorial(DalsarexEvent evt, int dialogId, float delayTime) : base(evt)
    {
        dialogInfo = SingletonBase<ConfigDataModel>.getInstance().GetDialogInfo(dialogId);
        this.delayTime = delayTime;
    }

    public void OpenDialog()
    {
        GameManager.GuideWin.SetGuideDlgType(GuideShowType.Dialog);
        GameManager.GuideWin.SetDialog(dialogInfo, delayTime);
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public override void ProcessEvent(DalsarexEvent evt)
    {
        // onEventProcess runs only when the fired event equals the one given at construction and a
        // callback is set.
        if(originEvt.EventEquals(evt) && onEventProcess != null)
        {
            onEventProcess();
        }
    }
}
