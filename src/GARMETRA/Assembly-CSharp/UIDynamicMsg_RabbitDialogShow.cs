/*
 * Rabbit speech bubble on the home screen, active only for the chs language. Update adds time in
 * 5-second steps to counters shared on PlayerManager. While the background UI is current and the
 * bubble is hidden, it pops the bubble on its own: first at 5 seconds, then every 120 seconds.
 * Init handles a tap: it resets those counters and logs the tap time. After more than ten taps
 * within a minute, it shows a particle effect and stops further tips until ResetDialog is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDynamicMsg_RabbitDialogShow : UGUIBase
{
	public RabbitDialogShow DialogShow;

	public GameObject ParticleSysBoli;

	public GameObject ChildGroup;

	/// <summary>
	/// Set once more than ten taps fall within one minute. It blocks both tap tips and automatic
	/// tips until ResetDialog.
	/// </summary>
	private bool _isClickMany;

	/// <summary>
	/// Server times of recent taps. Entries a minute or more old are dropped on the next tap.
	/// </summary>
	private List<DateTime> ClickManagerList = new List<DateTime>();

	private void Start()
	{
		ExtensionFunction.Visible(ChildGroup, true);
	}

	private void Update()
	{
		if (RookieGuideManager.Instance.IsInGuideState || GameManager.languageShortName != "chs")
		{
			return;
		}
		// _DeltaT gathers frame time, while timer advances only in whole 5-second steps and only
		// while the condition below holds.
		PlayerManager._DeltaT += Time.deltaTime;
		if (PlayerManager._DeltaT >= 5f)
		{
			if (LuaCavManager.GetCurrentCavType() == UIRootType.Backgroud && GameManager.CurrState == GameStateType.Game_Homeland && !DialogShow.isActiveAndEnabled)
			{
				PlayerManager.timer += 5f;
				SysCalute();
			}
			// _DeltaT resets every 5 seconds even when the step is not counted, so time spent away
			// from the home background is not added to timer.
			PlayerManager._DeltaT = 0f;
		}
	}

	private void SysCalute()
	{
		// After the first pop, a pop comes every 120 seconds of counted time, which is 24 steps.
		if (PlayerManager.timer >= 120f && !PlayerManager.isFirst)
		{
			SysAutoInit();
			PlayerManager.timer = 0f;
		}
		// The exact compare holds because timer grows by 5 from 0, so the first counted step gives
		// the first pop 5 seconds in.
		if (PlayerManager.timer == 5f && PlayerManager.isFirst)
		{
			SysAutoInit();
			PlayerManager.isFirst = false;
			PlayerManager.timer = 0f;
		}
	}

	public void Init()
	{
		if (LuaCavManager.GetCurrentCavType() == UIRootType.Backgroud)
		{
			AddToListClick();
			OverFiveTextSet();
			ExtensionFunction.Visible(DialogShow, true);
		}
	}

	public void SysAutoInit()
	{
		if (LuaCavManager.GetCurrentCavType() == UIRootType.Backgroud && !_isClickMany)
		{
			DialogShow.SetImgTips(1, 5f);
			ExtensionFunction.Visible(DialogShow, true);
		}
	}

	/// <summary>
	/// A tap restarts the automatic schedule and cancels the pending first pop.
	/// </summary>
	private void AddToListClick()
	{
		PlayerManager._DeltaT = 0f;
		PlayerManager.timer = 0f;
		PlayerManager.isFirst = false;
		if (ClickManagerList.Count == 0)
		{
			ClickManagerList.Add(ExtensionFunction.ToDateTime(GameManager._Timer.GetCurrTimeBaseOnServer()));
			return;
		}
		DateTime now = ExtensionFunction.ToDateTime(GameManager._Timer.GetCurrTimeBaseOnServer());
		for (int i = 0; i < ClickManagerList.Count; i++)
		{
			TimeSpan timeSpan = now - ClickManagerList[i];
			// Only the Hours and Minutes parts are tested, so any gap of one minute or more
			// removes the entry. For example, taps at 0s, 30s and 70s leave only the 30s and 70s
			// entries.
			if (timeSpan.Hours > 0 || timeSpan.Minutes > 0)
			{
				ClickManagerList.Remove(ClickManagerList[i]);
				// Step back because Remove shifts the rest of the list down.
				i--;
			}
		}
		ClickManagerList.Add(ExtensionFunction.ToDateTime(GameManager._Timer.GetCurrTimeBaseOnServer()));
	}

	private void OverFiveTextSet()
	{
		if (!_isClickMany)
		{
			// With 1 to 5 taps, tip 1 is shown; with 6 to 10, the tip numbered by the count is
			// shown; above 10, the particle effect appears instead.
			if (ClickManagerList.Count > 10)
			{
				ExtensionFunction.Visible(ParticleSysBoli, true);
				_isClickMany = true;
			}
			else if (ClickManagerList.Count > 5)
			{
				DialogShow.SetImgTips(ClickManagerList.Count, 5f);
			}
			else if (ClickManagerList.Count < 11)
			{
				DialogShow.SetImgTips(1, 5f);
			}
		}
	}

	/// <summary>
	/// Hides both visuals and clears the tap history and timers, so tips and automatic pops can
	/// resume.
	/// </summary>
	public void ResetDialog()
	{
		ExtensionFunction.Visible(ParticleSysBoli, false);
		ExtensionFunction.Visible(DialogShow, false);
		PlayerManager._DeltaT = 0f;
		PlayerManager.timer = 0f;
		_isClickMany = false;
		if (ClickManagerList.Count != 0)
		{
			ClickManagerList.Clear();
		}
	}
}
