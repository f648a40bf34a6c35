/*
 * A single guide step, run as a small state machine from Init to Process to WaitForEnd. Its first
 * Exucte call logs the step and runs the show action. The tutorial's event callback, bound in the
 * constructor, then moves it to WaitForEnd. The next Exucte call after that runs the close action,
 * and RookieGuideManager removes the task.
 */
using UnityEngine;
using System;

public class GuideTask {
    private GuideTaskStatusType taskStatus;
    private Action onTaskComplete;
    private Action onTaskShow;
    public int guideId;


    /// <summary>
    /// funcChanged is a ref to the tutorial's callback field, so the tutorial ends up invoking
    /// OnStatusProcessChange when its event arrives. Either action may be null.
    /// </summary>
    public GuideTask(Action funcShow, Action funcClose, ref Action funcChanged){
        onTaskShow = funcShow;
        onTaskComplete = funcClose;
        funcChanged = this.OnStatusProcessChange;
        taskStatus = GuideTaskStatusType.Init;
    }

    /// <summary>
    /// Builds a task with no show or close action that still hooks the tutorial's callback.
    /// </summary>
    public GuideTask(ref Action funcChanged) {
        funcChanged = this.OnStatusProcessChange;
        taskStatus = GuideTaskStatusType.Init;
    }

    public GuideTaskStatusType TaskStatus{
        get{
            return taskStatus;
        }
    }

    /// <summary>
    /// Only a task already shown can finish, so an event that arrives while still in Init is
    /// ignored.
    /// </summary>
    void OnStatusProcessChange(){
        if(taskStatus == GuideTaskStatusType.Process){
            taskStatus = GuideTaskStatusType.WaitForEnd;
        }
    }

    public void Exucte(float detlaTime){
    }

    /// <summary>
    /// In Init it shows the step and returns at once, so showing and finishing never happen in the
    /// same call. In Process it does nothing, waiting for the event.
    /// </summary>
    public void Exucte(){
        if(taskStatus == GuideTaskStatusType.Init){

            // Logs the step to the analytics bridge, tagged with guideId, before showing it.
            BpBridge.getInstance().DlogUIEnterEvent("新手引导步骤:" + guideId, string.Empty);
            if(onTaskShow != null){
                onTaskShow();
            }
            taskStatus = GuideTaskStatusType.Process;
            return;
        }
        // The close action runs when this call finds WaitForEnd. The manager then removes the
        // task, so this normally happens once.
        if(taskStatus == GuideTaskStatusType.WaitForEnd){
            if(onTaskComplete != null){
                onTaskComplete();
            }
        }
    }

   

}
