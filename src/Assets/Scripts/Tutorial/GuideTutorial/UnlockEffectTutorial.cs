/*
 * Guide step for a system unlock, built from a SystemUnlock event whose args carry the system id.
 * When the matching event arrives, it reports the unlock to the server, advances its GuideTask,
 * and then records the system as open locally.
 */
using UnityEngine;

public class UnlockEffectTutorial : ProcessEventLister {
    public System.Action onEventProcess;
    private int systemUnlockId;
    public UnlockEffectTutorial(DalsarexEvent evt) : base(evt) {
        // The cast requires an event built with SystemUnlockArgs, that is SystemUnlock with at
        // least one parameter; any other args type throws InvalidCastException.
        SystemUnlockArgs args = (SystemUnlockArgs)evt.args;
        systemUnlockId = args.systemId;
    }
    public void ShowEffect() {
        SystemOpenEventType sysType = (SystemOpenEventType)systemUnlockId;
    }
    public override void Destroy() {
        base.Destroy();
    }
    public override void ProcessEvent(DalsarexEvent evt) {
        if (originEvt.EventEquals(evt)) {
            // The system id comes from the incoming event, so what is sent is exactly what
            // arrived.
            SystemUnlockArgs args = (SystemUnlockArgs)evt.args;
            NewStatusManager.Instance.PushSystemOpenToSrv(args.systemId);
            if(onEventProcess != null){
                onEventProcess();
            }
            // The local open status is recorded after the task has been advanced.
            SystemInfoManager.Instance.AddToSystemOpenStatus(args.systemId);
        }
    }
}
