/*
 * Shows sweep rewards from the array of reward lists passed in `para`. One list uses the
 * single-result panel, and any other count uses the multi-row panel with one row per list.
 * `isOpen` records whether the panels have been filled. `RestPanel` clears that flag and hides
 * both panels, and `ShowPanel` fills them once. The shared response button closes the popup only
 * after the results are shown; before that, it shows them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPopSweepExcute : UIScriptBase
{
	public Text tittle1;
	public Text tittle2;
	public GameObject sweepOne;
	public GameObject sweepFive;
	public UIPoSweep_Item oneSweep;
	public UIPoSweep_Item[] fiveSweeps;
	public SingleUIResponse response;
	public GrahpicAniSettle grahpic;
    private bool isOpen = false;
    protected override void Awake()
    {
        tittle1.text = GetLangConstant(LanguageConstantType.tip_sweep_tittle);
        tittle2.text = GetLangConstant(LanguageConstantType.tip_sweep_tittle);
        response.AddEvent(delegate { if (isOpen){ LuaCavManager.PopCavNode(UIRootType.PopSweep); }
                                    else  ShowPanel(); }  );
        RestPanel();
        base.Awake();
    }

    /// <summary>
    /// ui开始打开
    /// </summary>
    protected override void ImplentOnRender()
    {
        base.ImplentOnRender();
        // Resetting first clears `isOpen`, so the guard in `ShowPanel` lets each opening rebuild
        // the panels from the new `para`.
        RestPanel();
        ShowPanel();
    }
    private void ShowPanel()
    {
        if(isOpen) return;
        isOpen = true;
        List<RewardItem>[] rwdsArr = 	para as List<RewardItem>[];
		// An array of length 1 uses the single panel. Any other length, including 0, goes to
		// `DisposeFive`, which then fills no rows.
		bool isOne = rwdsArr.Length == 1;

        sweepOne.SetActive(isOne);
        sweepFive.SetActive(!isOne);
        if(isOne)
        {
            DisposeOne(new RewardLocalCollection( rwdsArr[0].ToArray() ));
        }
        else
        {
            List<RewardLocalCollection> listCol = new List<RewardLocalCollection>();
            for (int i = 0; i < rwdsArr.Length; i++)
            {
                listCol.Add(new RewardLocalCollection(rwdsArr[i].ToArray()));
            }
            DisposeFive(listCol);
        }
    }

    private void RestPanel()
    {
        sweepOne.gameObject.SetActive(false);
        sweepFive.gameObject.SetActive(false);
        isOpen = false;
    }

    private void DisposeOne(RewardLocalCollection rewardBase)
    {
        oneSweep.SetContent(rewardBase, GetLangConstant(LanguageConstantType.tip_already_get));
    }

    private void DisposeFive(List<RewardLocalCollection> collection)
    {
        // `fiveSweeps` must have at least as many rows as there are collections. Rows are labelled
        // 1-based, so five sweeps give labels for times 1 to 5.
        uGUIPlayTool.ToggleUnityComponent(fiveSweeps, 0, collection.Count);
        for(int i = 0 ; i < collection.Count ; i++ )
        {
            string str = string.Format(GetLangConstant(LanguageConstantType.tip_sweep_time_reward), i+1);
            fiveSweeps[i].SetContent(collection[i], str);
        }
    }
}
