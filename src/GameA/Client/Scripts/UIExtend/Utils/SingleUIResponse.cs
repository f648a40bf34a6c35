/*
 * Routes EventSystem callbacks on a UI object to handlers kept per EventTriggerType in eventList,
 * and can play a click sound and report press-and-hold. Each callback calls Excute, which invokes
 * the first entry of the matching type. For holding, SetLongResponseEvt arms a TimeMachine:
 * pointer down calls ReCalWorkRate(true), Update ticks it and runs the enter action on arrival,
 * and pointer up runs the exit action only if it had arrived.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UEventFire;
using UnityEngine.SceneManagement;

public class SingleUIResponse : MonoBehaviour, IInitializePotentialDragHandler,IPointerDownHandler,
    IPointerUpHandler,IPointerClickHandler,IPointerEnterHandler,IPointerExitHandler,ISelectHandler,
    IUpdateSelectedHandler,IDropHandler,IDeselectHandler,IMoveHandler,ISubmitHandler,ICancelHandler
{
	public enum ButtonShowType
	{
        None,
        CircleBtnShow,
        RectangleShow
	}

    /// <summary>
    /// Sound category played on real pointer clicks; None plays nothing, and HandleClick plays
    /// nothing.
    /// </summary>
    public AudioOriginType audioType;

    public ButtonShowType showType;
	/// <summary>
	/// 事件列表
	/// </summary>
	public List<EventOutLine> eventList = new List<EventOutLine>();

	
    /// <summary>
    /// 返回单例对象
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    static public SingleUIResponse Get(GameObject go)
    {
        SingleUIResponse listener = go.GetComponent<SingleUIResponse>();
        if (listener == null) listener = go.AddComponent<SingleUIResponse>();
        return listener;
    }

	/// <summary>
	/// 统一事件携带参生机制
	/// </summary>
	/// <param name="target"></param>
	public void CopyEventArgs(SingleUIResponse target)
	{
		// Appends the target's entries by reference without checking for duplicates. Because
		// Excute fires only the first match, a copied entry whose type is already listed never
		// runs, and an in-place ResetEvent on a shared entry changes it for both components.
		List<EventOutLine> args = target.eventList;
		for (int i = 0; i < args.Count; i++)
		{
			eventList.Add(args[i]);
		}
	}

    public void ShowButtonEffect()
    {
        switch (showType)
        {
            case ButtonShowType.CircleBtnShow:
                break;
            case ButtonShowType.RectangleShow:
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// 统一事件携带参数机制
	/// </summary>
	public void CopyEventArgs(Button target)
	{
        // Wraps the button's onClick so a click here invokes its current listeners, and replaces
        // any PointerClick entry already in the list.
        UnityAction uAction = () => { target.onClick.Invoke(); };
        ResetEvent(uAction, EventTriggerType.PointerClick);
    }
	
	/// <summary>
	/// 清空事件
	/// </summary>
	public void ClearEvent()
	{
		eventList.Clear();
	}

    void Awake()
    {
    }

    public bool Visiable
    {
        get { return this.gameObject.activeSelf; }
        set {
            if (this.gameObject.activeSelf != value)
            {
                this.gameObject.SetActive(value);
            }
        } 
    }

    /// <summary>
    /// Appends without looking for an existing entry of the same type; since Excute fires only the
    /// first match, a second entry of one type does not run while an earlier one exists.
    /// </summary>
    public void AddEvent(UnityAction action, EventTriggerType tType = EventTriggerType.PointerClick)
	{
		GameArgEvent gae = new GameArgEvent();
		gae._AddListener(action, tType);
		eventList.Add(gae);
	}

	/// <summary>
	/// 重置事件，同类事件给替换掉
	/// </summary>
	/// <param name="action"></param>
	/// <param name="type"></param>
	public void ResetEvent(UnityAction action, EventTriggerType type = EventTriggerType.PointerClick)
	{
		EventOutLine eol;
		// Takes the first entry of this type. A non-generic entry is updated in place, while an
		// argument entry is replaced at the same index by a new GameArgEvent, so its position in
		// the list is kept.
		bool haveFound = FindEvent(out eol, type);
		if (haveFound)
		{
		    GameArgEvent gArg = eol as GameArgEvent;
		    if (gArg != null)
		    {
		        gArg._AddListener(action, type);
		    }
		    else
		    {
		        GameArgEvent gae = new GameArgEvent();
		        gae._AddListener(action, type);
		        eventList[eventList.IndexOf(eol)] = gae;
		    }
		}
		else
		{
			AddEvent(action, type);
		}
	}

	public void AddArgEvent<T>(UnityAction<T> action, T para, EventTriggerType tType = EventTriggerType.PointerClick)
	{
		GameArgEvent<T> gae = new GameArgEvent<T>();
		gae._AddListener(action, para, tType);
		eventList.Add(gae);
	}

	public void ResetArgEvent<T>(UnityAction<T> action, T para, EventTriggerType type = EventTriggerType.PointerClick)
	{
		EventOutLine eol;
		// Updates the first entry of this type in place, replacing both its listener and its
		// stored argument.
		bool haveFound = FindEvent(out eol, type);
		if (haveFound)
		{
            GameArgEvent<T> gArg = eol as GameArgEvent<T>;
			gArg._AddListener(action, para, type);
		}
		else
		{
			AddArgEvent(action, para, type);
		}
	}

	/// <summary>
	/// Invokes only the first entry whose type matches and then stops; when nothing matches,
	/// nothing happens.
	/// </summary>
	protected void Excute(EventTriggerType type)
	{
		foreach (EventOutLine eol in eventList)
		{
			if (eol.GetType() == type)
			{
				eol.Invoke();
				break;
			}
		}
	}

	private bool FindEvent(out EventOutLine ee, EventTriggerType type)
	{
		foreach (EventOutLine eol in eventList)
		{
			if (eol.GetType() == type)
			{
				ee = eol;
				return true;
			}
		}

		ee = null;
		return false;
	}

	public virtual void OnCancel(BaseEventData eventData)
	{
		Excute(EventTriggerType.Cancel);
	}

	public virtual void OnDeselect(BaseEventData eventData)
	{
		Excute(EventTriggerType.Deselect);
	}

    public virtual void OnDrop(PointerEventData eventData)
    {
        Excute(EventTriggerType.Drop);
    }

	public virtual void OnInitializePotentialDrag(PointerEventData eventData)
	{
		Excute(EventTriggerType.InitializePotentialDrag);
    }

	public virtual void OnMove(AxisEventData eventData)
	{
		Excute(EventTriggerType.Move);
    }

	/// <summary>
	/// Runs the click handler, then plays audioType through the AudioManager singleton unless
	/// audioType is None.
	/// </summary>
	public virtual void OnPointerClick(PointerEventData eventData)
	{
        Excute(EventTriggerType.PointerClick);
        if (audioType != AudioOriginType.None)
        {
            SingletonBase<AudioManager>.GetInstance().Play2DEffect(audioType);
        }

    }

    public void HandleClick()
    {
        Excute(EventTriggerType.PointerClick);
    }

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		Excute(EventTriggerType.PointerEnter);
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		Excute(EventTriggerType.PointerExit);
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		Excute(EventTriggerType.PointerUp);
        // With a hold armed, the exit action runs only if the timer had arrived, meaning the hold
        // completed; ReCalWorkRate(false) is then called either way.
        if (addLongResponse)
        {
            if (longEnterMach.IsTimeArrive)
            {
                if (callExist != null)
                {
                    callExist();
                }
            }
            longEnterMach.ReCalWorkRate(false);
        }
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
        Excute(EventTriggerType.PointerDown);
        if (addLongResponse)
        {
            // Hold timing begins here; Update ticks the timer from now on.
            longEnterMach.ReCalWorkRate(true);
        }
    }

	public virtual void OnSelect(BaseEventData eventData)
	{
        Excute(EventTriggerType.Select);
	}

	public virtual void OnSubmit(BaseEventData eventData)
    {
        Excute(EventTriggerType.Submit);
	}

	public virtual void OnUpdateSelected(BaseEventData eventData)
	{
	    Excute(EventTriggerType.UpdateSelected);
	}

	private bool addLongResponse;
	private TimeMachine longEnterMach;
	private UnityAction callEnter;
	private UnityAction callExist;
	public virtual void SetLongResponseEvt(float delay, UnityAction enterAction, UnityAction existAction)
	{
		addLongResponse = true;
		// Created from delay and stopped at once, so no timing happens until the next pointer
		// down.
		longEnterMach = new TimeMachine(0f, delay);
		longEnterMach.Stop();
		this.callEnter = enterAction;
		this.callExist = existAction;
	}

	void OnDisable()
	{
		// Disabling mid-press calls ReCalWorkRate(false) as pointer up would, but without running
		// the exit action.
		if (addLongResponse)
		{
			longEnterMach.ReCalWorkRate(false);
		}
	}

	void Update()
	{
		// Ticks only while a hold is armed, the timer is playing and it has not yet arrived; on
		// arrival the timer is stopped and the enter action runs, after which the arrival check
		// keeps this block from ticking again.
		if (addLongResponse && longEnterMach.IsPlay && !longEnterMach.IsTimeArrive)
        {
			longEnterMach.ManualClick();
			if (longEnterMach.IsTimeArrive)
			{
				longEnterMach.Stop();
				if (callEnter != null)
				{
					callEnter();
				}
			}
		}
	}
}
