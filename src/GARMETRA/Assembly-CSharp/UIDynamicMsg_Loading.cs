/*
 * Two-layer loading overlay in which the second layer can be shown alongside the first.
 */
using UnityEngine;

public class UIDynamicMsg_Loading : UGUIBase
{
	public GameObject firstLayer;

	public GameObject secondLayer;

	/// <summary>
	/// Setting the first layer always hides the second, so call DisplaySecondLayer afterwards to
	/// show both.
	/// </summary>
	public void DisplayFirstLayer(bool vis)
	{
		uGUIPlayTool.ToggleVisible(firstLayer, vis);
		uGUIPlayTool.ToggleVisible(secondLayer, false);
	}

	public void DisplaySecondLayer(bool vis)
	{
		uGUIPlayTool.ToggleVisible(secondLayer, vis);
	}

	public void CloseLoadingModule()
	{
		uGUIPlayTool.ToggleVisible(firstLayer, false);
		uGUIPlayTool.ToggleVisible(secondLayer, false);
	}
}
