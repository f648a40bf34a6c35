/*
 * Wraps a Toggle with foreground and background objects shown for on and off, and a separate
 * toggleEvent that callers subscribe to. With defultEvent set, the toggle's own value changes swap
 * the visuals and forward the change to toggleEvent. HandClick sets the state from code and uses
 * isHandle so that forwarded callback is not raised a second time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[Obsolete("plase use UIToggleItem")]
public class UIToggleSelect : MonoBehaviour
{
    public bool defultEvent;//是否执行默认切换事件

    public GameObject fg;
    public GameObject bg;
    public Text fgText;
    public Text bgText;

    public SingleUIResponse bgBtn;
    public Toggle toggle;

    bool curIsOn;
    /// <summary>
    /// Set by HandClick when setting isOn will fire DefultEvent; DefultEvent then skips one
    /// toggleEvent invoke and clears the flag.
    /// </summary>
    bool isHandle;

    Toggle.ToggleEvent toggleEvent = new Toggle.ToggleEvent();

    void Awake()
    {
        curIsOn = toggle.isOn;

        if (defultEvent)
        {
            toggle.onValueChanged.AddListener(DefultEvent);
        }
    }

    void DefultEvent(bool isOn)
    {
        fg.Visible(isOn);
        bg.Visible(!isOn);
        if (!isHandle && toggleEvent != null)
        {
            toggleEvent.Invoke(isOn);
        }
        curIsOn = toggle.isOn;
        isHandle = false;
    }

    public void ResetClickEvent(UnityAction<bool> act)
    {
        toggleEvent.RemoveAllListeners();
        toggleEvent.AddListener(act);
    }

    public void AddClickEvent(UnityAction<bool> act)
    {
        toggleEvent.AddListener(act);
    }

    /// <summary>
    /// The listener runs act only when the toggle turns on.
    /// </summary>
    public void ResetClickEvent(UnityAction act)
    {
        toggleEvent.RemoveAllListeners();
        toggleEvent.AddListener(delegate(bool b)
        {
            if (b)
                BpUtil.DoAction(act);
        });
    }

    public void AddPointClickEvent(UnityAction act)
    {
        if (bgBtn)
        {
            bgBtn.AddEvent(act, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        }
    }

    public void SetText(string text)
    {
        bgText.text = text;
        fgText.text = text;
    }

    public void HandClick(bool open = true, bool doAct = true)
    {
        Debug.Log("HandClick : " + name);
        // Example: toggle off, open true and defultEvent set give isHandle true. Setting isOn
        // below then fires DefultEvent, which must not invoke toggleEvent again after the doAct
        // call.
        isHandle = defultEvent && toggle.isOn != open;
        fg.Visible(open);
        bg.Visible(!open);

        if (doAct)
        {
            toggleEvent.Invoke(open);
        }

        curIsOn = toggle.isOn = open;
    }

    /// <summary>
    /// Listeners are cleared before DefultEvent(false), so a reset reaches no subscriber. Setting
    /// isOn afterwards can fire DefultEvent again, but the event is already empty by then.
    /// </summary>
    public void Rest()
    {
        ClearEvent();
        DefultEvent(false);
        toggle.isOn = false;
    }

    public void ClearEvent()
    {
        if (bgBtn)
        {
            bgBtn.ClearEvent();
        }
        toggleEvent.RemoveAllListeners();
    }
}
