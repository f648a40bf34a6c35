/*
 * Rule popup: Awake makes a pointer click on closeResponse pop the PopRule node through
 * LuaCavManager, and each render turns module 0 off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UPopRuleExcute : UIScriptBase
{
	public SingleUIResponse closeResponse;

	protected override void Awake()
	{
		closeResponse.AddEvent(() =>
        {
        	LuaCavManager.PopCavNode(UIRootType.PopRule);
		},EventTriggerType.PointerClick);
        base.Awake();
	}

	protected override void ImplentOnRender ()
	{
		base.ImplentOnRender ();
        OnModuleToggle (0,false);
	}
}
