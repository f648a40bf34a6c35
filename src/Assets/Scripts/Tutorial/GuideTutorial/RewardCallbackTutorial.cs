/*
 * Waits for the reward event a guide step was built with and then advances that step. On cleanup
 * it shows the guide frame again.
 */
using UnityEngine;

public class RewardCallbackTutorial : ProcessEventLister {
    public System.Action onEventProcess;

    public RewardCallbackTutorial(DalsarexEvent evt):base(evt){
    }
    public override void ProcessEvent(DalsarexEvent evt) {
        if (originEvt.EventEquals(evt)) {
            if (onEventProcess != null)
                onEventProcess();
        }
    }

    public override void Destroy()
    {
        // Base cleanup runs first, then the guide frame is shown again.
        base.Destroy();
        GameManager.GuideWin.ShowGuidFrame();
    }
}
