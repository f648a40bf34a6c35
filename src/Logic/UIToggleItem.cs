/*
 * Toggle item with two panels: fG follows the toggle state and bG the opposite. Start takes over
 * the toggle's change listener and syncs the panels once. Click actions set through ResetEvent,
 * and HandleClick, turn the toggle on after the response runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIToggleItem : MonoBehaviour
{
    //为了保持其他节点不动,背景和选中面板挂在同一个节点上
    public GameObject fG;//正常logo,备选人
    public GameObject bG;
    public Text fgText;
    public Text bgText;
    public Toggle selfTog;
    public SingleUIResponse response;

	// Use this for initialization
	void Start () 
    {
        if (!selfTog)
        {
            selfTog = GetComponent<Toggle>();
        }

        // All other listeners on this toggle are removed, leaving only the panel switch.
        selfTog.onValueChanged.RemoveAllListeners();
        selfTog.onValueChanged.AddListener(ChangedPanel);

        // The listener fires only on later changes, so the initial state is applied by hand here.
        ChangedPanel(selfTog.isOn);
	}

    protected virtual void ChangedPanel(bool on)
    {
        fG.Visible(on);
        bG.Visible(!on);
    }

    public void SetState(bool on)
    {
        if (selfTog)
        {
            selfTog.isOn = on;
        }
    }

    public void SetBtnText(string str)
    {
        if(fgText)
        {
            fgText.text = str;
        }

        if(bgText)
        {
            bgText.text = str;
        }
    }

    public void ResetEvent(UnityAction action)
    {
        // The action is captured in a local and run through DoClick, so each click both runs it
        // and selects this item.
        UnityAction cacheAct = action;
        response.ResetEvent(() => { DoClick(cacheAct); }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }

    void DoClick(UnityAction action)
    {
        BpUtil.DoAction(action);
        // The toggle is set on after the action has run.
        selfTog.isOn = true;
    }

    public void ResetState()
    {
        selfTog.isOn = false;
    }

    /// <summary>
    /// Runs the response's own click handling and then turns this item on, just as a real click
    /// does.
    /// </summary>
    public void HandleClick()
    {
        response.HandleClick();
        selfTog.isOn = true;
    }
	
}
