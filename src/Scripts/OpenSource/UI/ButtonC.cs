using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

[Obsolete("use UIPreview")]
public class ButtonC : Selectable, IPointerClickHandler ,ISubmitHandler
{
	[Serializable]
	/// <summary>
	/// Function definition for a button click event.
	/// </summary>
	public class ButtonClickedEvent : UnityEvent
	{}
	
	// Event delegates triggered on click.
	[FormerlySerializedAs("onClick")]
	private ButtonClickedEvent m_OnClick = new ButtonC.ButtonClickedEvent();

	private UnityEvent m_PointDown = new UnityEngine.Events.UnityEvent ();

	private UnityEvent m_PointUp = new UnityEngine.Events.UnityEvent ();
	
	protected ButtonC()
	{ }

    /// <summary>
    /// Set by the scroll rect's value change and cleared every Update, so it blocks only a
    /// pointer-down that arrives while it is set.
    /// </summary>
    private bool mScrollMoved=false;
    public  ScrollRect scroll;
    private void Awake()
    {
        if(scroll!=null)
        {
            scroll.onValueChanged.AddListener(OnScrollValueChanged);
        }
    }

    private void OnScrollValueChanged(Vector2 pos)
    {
        mScrollMoved = true;
    }

	public ButtonClickedEvent onClick
	{
		get { return m_OnClick; }
		set { m_OnClick = value; }
	}

	public UnityEvent onPointDown{
		get{ return m_PointDown; }
		set {  m_PointDown = value;}
	}

	public UnityEvent onPointUp{
		get { return m_PointUp; }
		set { m_PointUp = value;}
	}

	private bool validDrag = false;

	private void Press()
	{
		if (!IsActive() || !IsInteractable())
			return;
		
		m_OnClick.Invoke();
	}

	/// <summary>
	/// Call all registered IPointerClickHandlers.
	/// </summary>
	/// <remarks>
	/// Make use of the IPointerClickHandler interface in any class attached to a GameObject on the scene and it will receive an OnPointerClick callback from the EventSystem class.
	/// </remarks>
	/// <param name="eventData">Current event.</param>
	/// <seealso cref="IPointerClickHandler"/>
	public virtual void OnPointerClick(PointerEventData eventData)
	{
		// Only left-button clicks invoke onClick.
		if (eventData.button != PointerEventData.InputButton.Left)
			return;
		
		Press();
	}

    public override void OnPointerDown (PointerEventData eventData)
	{
		base.OnPointerDown (eventData);
		if (eventData.button != PointerEventData.InputButton.Left)
			return;
        if (scroll != null)
        {
            if (mScrollMoved)
            {
                return;
            }
        }
        

		 
		m_PointDown.Invoke ();
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		if (eventData.button != PointerEventData.InputButton.Left)
			return;
		base.OnPointerUp(eventData);
		// With a scroll attached, a dragged release moving more than 5 pixels on either axis skips
		// onPointUp. A delta of (6,0) is skipped, while (3,4) still fires.
		if (scroll == null || !(eventData.dragging && (Math.Abs(eventData.delta.x) > 5 |  Math.Abs(eventData.delta.y) > 5)))
		{
			m_PointUp.Invoke ();
		}
	}

	/// <summary>
	/// Call all registered ISubmitHandlers.
	/// </summary>
	/// <param name="eventData"></param>
	public virtual void OnSubmit(BaseEventData eventData)
	{
		// If the click handlers disable the button, the pressed transition below is skipped.
		Press();
		
		// if we get set disabled during the press
		// don't run the coroutine.
		if (!IsActive() || !IsInteractable())
			return;
		
		DoStateTransition(SelectionState.Pressed, false);
		StartCoroutine(OnFinishSubmit());
	}

	private IEnumerator OnFinishSubmit()
	{
		var fadeTime = colors.fadeDuration;
		var elapsedTime = 0f;
		
		while (elapsedTime < fadeTime)
		{
			// Uses unscaled time, so the fade also finishes while Time.timeScale is 0.
			elapsedTime += Time.unscaledDeltaTime;
			yield return null;
		}
		
		DoStateTransition(currentSelectionState, false);
	}

	private void Update()
    {
        mScrollMoved = false;
    }
}
