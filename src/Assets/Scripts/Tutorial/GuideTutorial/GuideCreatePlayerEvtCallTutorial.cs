/*
 * Shows the role-creation guide step: a dialog, a looping animation and the guide type, then opens
 * role creation through the multiplayer manager. The step advances when the event it was built
 * with arrives, and its cleanup hides the guide arrow.
 */
using UnityEngine;

public class GuideCreatePlayerEvtCallTutorial : ProcessEventLister {

    public System.Action onEventProcess;

    public GuideCreatePlayerEvtCallTutorial(DalsarexEvent evt):base(evt){
    }

    public void ShowCreatePlayer()
    {
        // Shows a dialog using id 1000, an empty string and the value 2, before role creation
        // opens.
        GameManager.GuideWin.ShowDialogAction(1000, string.Empty, 2);
        GameManager.GuideWin.ShowGuideLoopAction("RandomAction2", 2f);
        GameManager.GuideWin.SetGuideDlgType(GuideShowType.CreatePlayer);
        SingletonBase<UIMultiplayerManager>.getInstance().CreatreRole();
    }
    public override void ProcessEvent(DalsarexEvent evt) {

        // onEventProcess is bound by GuideTask, so this call moves the owning task from Process to
        // WaitForEnd.
        if (originEvt.EventEquals(evt)) {
            if(onEventProcess != null)
                onEventProcess();
        }
    }
    public override void Destroy() {
        // Hides the guide arrow before the base listener cleanup runs.
        GameManager.GuideWin.DisappearArrow();
        base.Destroy ();
    }
}
