/*
 * Plays a guide step that shows a 3D avatar model moving across the background, then waits for a
 * matching event to finish the step. PlayBgAni is the show action of its GuideTask. When the move
 * tween completes it fires BossFly itself. When ProcessEvent sees the event this step was built
 * with, it invokes onEventProcess, which GuideTask has bound to its own status change. Destroy
 * removes the model it created.
 */
using UnityEngine;
using DG.Tweening;

public class BackgroundAniTutorial : ProcessEventLister 
{

    public System.Action onEventProcess;
    /// <summary>
    /// Kept so Destroy can remove the model that PlayBgAni fetched.
    /// </summary>
    private GameObject bossAvGo = null;

    public BackgroundAniTutorial(DalsarexEvent evt):base(evt){
    }
    public void PlayBgAni() {
    

        GameManager.GuideWin.SetGuideDlgType(GuideShowType.BackgroundAni);
        var position = new Vector3(-27.1f, 2.5f, -16.5f);
        var startPosi = new Vector3(-22.93f, 0.1f, -20.8f);
        var perAvGo = UI3dModelManager.GetInstance().GeAvDisposable(1502);

        bossAvGo = perAvGo.gameObject;
        // Existing tweens on the transform are stopped before it is repositioned, so an earlier
        // tween cannot move it away from startPosi.
        perAvGo.transform.DOKill(false);
        perAvGo.transform.localPosition = startPosi;
        perAvGo.transform.localEulerAngles = new Vector3(0f,256f,0f);

        perAvGo.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
        perAvGo.Visible(true);

        // Turning toward the destination starts 1.1 s in, shortly after the 1 s delay of the move
        // below.
        perAvGo.transform.DOLookAt(position, 1f).SetDelay(1.1f);
        // The move takes 3 s after a 1 s delay. OnStart runs BossNitro when the movement begins,
        // and OnComplete raises BossFly once it ends.
        perAvGo.transform.DOMove(position, 3f).OnComplete(delegate
        {
            GuideEventSender.SendDefultEvt(DalsarexEventType.BossFly);
            
        }).SetDelay(1f).OnStart(perAvGo.BossNitro);
    }

    public override void ProcessEvent(DalsarexEvent evt)
    {
        // Only the event this step was created with advances it; every other event is ignored.
        if (originEvt.EventEquals(evt))
        {
            if (onEventProcess != null)
                onEventProcess();
        }
    }

    public override void Destroy()
    {
        // Destroys the model's GameObject before the base listener cleanup.
        Object.Destroy(bossAvGo);
        base.Destroy();
    }

}
