/*
 * Shows a reward popup with up to items.Count reward icons, a title, optional weekly diamond and
 * badge limit lines and a spinning halo. Rendering reads a LuaRewardInfo parameter, while the
 * public ShowReward lets other code fill the same slots directly. Clicking the background first
 * shows any special rewards ResourceManager reports in the same popup, and closes it only when it
 * reports none.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class PopRewardView : UIScriptBase
{

  #region 变量-------------------------------------------------------------------
  public List<uGUICommonIcon> items;
  /// <summary>标题.</summary>
  public Text title;

  public GameObject limitGo;
  public Text diamondLimit;
  public Text badgeLimit;

  public RectTransform halo;

  /// <summary>独立黑频按钮.</summary>
  public SingleUIResponse black;


  private Tween haloTween;
  #endregion
  #region 实现方法--UIScriptBase---------------------------------------------------
  protected override void Awake () {
    black.ResetEvent ( OnClose , EventTriggerType.PointerClick );
    base.Awake ();
  }


  protected override void ImplentOnRender(){
    object p = GetPara ();
    if (p != null ){
      LuaRewardInfo dt =( LuaRewardInfo)p;
      ShowReward (dt.collection.GetRwdList() );
      if (dt.showLimit ){
        limitGo.Visible ( true );
        // Each limit line fills a localized template with this week's "current/maximum" pair, for
        // example "3/10".
        diamondLimit.text = string.Format ( ExtensionFunction.ReplaceSymbol( ExtensionFunction.GetLanguage ( "gvg_ui_16" ) ) ,SingletonBase<UIMultiplayerManager>.getInstance().curDiamondInWeek + "/" +SingletonBase<UIMultiplayerManager>.getInstance().maxDiamondInWeek );
        badgeLimit.text = string.Format ( ExtensionFunction.ReplaceSymbol( ExtensionFunction.GetLanguage ( "gvg_ui_17" ) ) ,SingletonBase<UIMultiplayerManager>.getInstance().curBadgeInWeek + "/" +SingletonBase<UIMultiplayerManager>.getInstance().maxBadgeInWeek );
      }else{
        limitGo.Visible ( false );
      }
      title.text = ExtensionFunction.GetLanguage ( dt.tittle );
    }

    // Earlier tweens are killed and the rotation is reset so that repeated renders do not stack
    // spins. A turn of -180 degrees every 2 seconds, with incremental linear loops, spins the halo
    // without end at 90 degrees per second.
    halo.DOKill ();
    halo.localRotation = Quaternion.identity;
    halo.DOLocalRotate ( new Vector3 ( 0 ,0 ,-180 ) ,2 ).SetLoops ( -1 ,LoopType.Incremental ).SetEase ( Ease.Linear );
    base.ImplentOnRender ();
  }

  public void ShowReward(List<RewardLocalBase>rwds ,string title){
    limitGo.Visible ( false );
    ShowReward (rwds);
    halo.DOKill ();
    halo.localRotation = Quaternion.identity;
    halo.DOLocalRotate ( new Vector3 ( 0 ,0 ,-180 ) ,2 ).SetLoops ( -1 ,LoopType.Incremental ).SetEase ( Ease.Linear );
  }

  private void ShowReward(List<RewardLocalBase>rwds){
    // Slots map to rewards by index: with 5 slots and 3 rewards, slots 0 to 2 show icons and slots
    // 3 and 4 are hidden. Rewards past the last slot are not shown.
    for ( int i =0; i <items.Count; i++ ){
      if ( i <rwds.Count ){
        items[i].Visible ( true );
        items[i].ShowIcon ( rwds[i] );
      }
      else{
        items[i].Visible ( false );
      }
    }
  }


  protected override void OnUpdata(int param = 0){
    base.OnUpdata(param );
  }

  protected override void CloseOnRender()
  {
    halo.DOKill ();
    base.CloseOnRender ();
  }
  private void OnClose (){
    // Special rewards replace the shown icons without closing the popup. Otherwise the popup is
    // removed, and the pending action is read and then cleared with SetAct(null).
    if ( ResourceManager.HasSpecialRwd ){
      List<RewardItem> itemsDt =new List<RewardItem> ( ResourceManager.GetSpecialRwd() );
      ShowReward ( itemsDt.ToLocalBaseList() );
    }else{
      LuaCavManager.PopCavNode (UIRootType .RewardPop);
      ResourceManager.GetAct ();
      ResourceManager.SetAct (null);
    }
  }
  #endregion
}
