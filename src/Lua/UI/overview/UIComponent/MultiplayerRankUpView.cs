/*
 * Pops up the rank-change screen. On render it asks the multiplayer manager for the old and new
 * division ids, then shows both divisions, the current one and the player's points. It also spins
 * a light graphic endlessly. The back button only closes the screen. The close button also runs
 * the manager's reward check once the pop completes, but only when the screen was opened for a
 * match result.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class MultiplayerRankUpView : UIScriptBase
{
    public SingleUIResponse rankUpClose;
    public MultiplayerDivisionItem rankUpCurDivision;
    public MultiplayerDivisionItem rankUpOldDivision;
    public MultiplayerDivisionItem rankUpNewDivision;
    public Text rankUpIntegral;
    public Transform lightGo;
    public SingleUIResponse back;

    static UnityAction un;

    private MultiplayerRankUpType currentType;

    protected override void Awake()
    {
        back.ResetEvent(() =>
        {
            LuaCavManager.PopCavNode(UIRootType.MultiplayerRankUp);
        });
        rankUpClose.ResetEvent(() =>
        {
            LuaCavManager.PopCavNode(UIRootType.MultiplayerRankUp,()=> 
            {
                if(currentType == MultiplayerRankUpType.Result)
                {
                    SingletonBase<UIMultiplayerManager>.getInstance().CheckReward();
                }    
            });
        });
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        GameManager.PopWin.CloseBackBtn();      
        currentType = (MultiplayerRankUpType)GetPara();      
           
        // Index 0 holds the old division id and index 1 the new one.
        int[] divisionSc = SingletonBase<UIMultiplayerManager>.getInstance().GetEfx();
        DataGvgDanRanking oldDivision = SingletonBase<ConfigDataModel>.getInstance().GetDivisionData(divisionSc[0]);
        DataGvgDanRanking newDivision = SingletonBase<ConfigDataModel>.getInstance().GetDivisionData(divisionSc[1]);

        ShowRankUp(oldDivision, newDivision, SingletonBase<UIMultiplayerManager>.getInstance().division.integral);
        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        lightGo.DOKill();
        base.CloseOnRender();
    }
    public void ShowRankUp(DataGvgDanRanking oldDivision, DataGvgDanRanking newDivision, int integral)
    {
        rankUpOldDivision.Show(oldDivision);
        rankUpNewDivision.Show(newDivision);
        rankUpCurDivision.Show(newDivision);

        rankUpIntegral.text = integral.ToString();
        // Killing any running tween and resetting the rotation first keeps repeated calls from
        // stacking spins. Each loop turns -180 degrees in 2 seconds and adds on, which gives a
        // steady linear spin until CloseOnRender kills it.
        lightGo.DOKill();
        lightGo.localRotation = Quaternion.identity;
        lightGo.DOLocalRotate(new Vector3(0,0,-180), 2, RotateMode.Fast).SetLoops(-1,LoopType.Incremental).SetEase(Ease.Linear);
    }
}
