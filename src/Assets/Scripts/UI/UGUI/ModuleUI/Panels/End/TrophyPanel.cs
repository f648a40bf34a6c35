/*
 * Fills the end-of-race trophy module from the local player's race result and places a matching
 * trophy model under the race scene's reward box. OnImplent checks the result in a fixed order:
 * best score, best combo, best perfect count, a beaten endless-mode friend, and otherwise the
 * plain score, so only the first matching case is shown. The friend case switches to a second
 * content block that compares both players' rank, name, icon and score. Every other case uses the
 * first block with one number and the history tips. Clicking the background turns the module off
 * and hides the reward box again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class TrophyPanel : UIScriptModule
{

  #region 变量-------------------------------------------------------------------

  public SingleUIResponse black;

  public GameObject content1;
  public GameObject content2;

  public Text lbScore;

  public Image imgRank1;
  public Text lbRank1;
  public Text lbPlayerName1;
  public UIPlayerIconItem playerIcon1;
  public Text lbBarScore1;

  public Image imgRank2;
  public Text lbRank2;
  public Text lbPlayerName2;
  public UIPlayerIconItem playerIcon2;
  public Text lbBarScore2;

  public Text lbHistoryType;
  public Text lbHistoryInfo;
  public GameObject historyGo;

  #region 私有--

  /// <summary>
  /// Holds the trophy instance created by the latest OnImplent call; each call assigns a new
  /// instance here.
  /// </summary>
  private GameObject _trophyGo;

  #endregion

  #endregion

  #region 实现方法--UIScriptBase---------------------------------------------------
  protected override void Initialize ( UIScriptBase script )
  {
    black.ResetEvent ( delegate
    {
      // Module index 1 is toggled off through the owning script, and the reward box holding the
      // trophy model is hidden along with it.
      script.OnModuleToggle ( 1 ,false);
      RaceScene.getInstance().rewardBoxParentGo.SetActive ( false );
    }, EventTriggerType.PointerClick );
    base.Initialize ( script );
  }
  public override void OnImplent ( UIScriptBase script )
  {
    GameObject parentBox = RaceScene.getInstance().rewardBoxParentGo;
    RaceManager race = SingletonBase<RaceManager>.getInstance ();
    RacePlayerInfo playerInfo =race.yourRacePlayerInfo;
    // Both content blocks and the score label are reset to the first layout before the branches
    // pick a case.
    content1.gameObject.SetActive ( true );
    content2.gameObject.SetActive ( false );
    lbScore.gameObject.SetActive ( true );

    //历史最高记录--
    if ( playerInfo.isScoreHistoryBest )//最佳积分
    {
      lbScore.text = playerInfo.curScore.GetValue ().ToString ();
      var trophyScore =SingletonBase<GameAssetManager>.getInstance ().LoadPrefab ( "Trophy/Trophy_Score" ,true );
      _trophyGo =GameObject.Instantiate ( trophyScore ) as GameObject;
      // Setting parent keeps the world pose, so position and rotation are then zeroed locally to
      // put the trophy at the reward box's origin.
      _trophyGo.transform.parent =parentBox.transform;
      _trophyGo.transform.localPosition =Vector3.zero;
      _trophyGo.transform.localRotation =Quaternion.identity;
      lbHistoryType.text = ExtensionFunction.GetLanguage( "bestscore_tip_1");
      lbHistoryInfo.text = ExtensionFunction.GetLanguage ( "bestscore_tip_2" );
      historyGo.SetActive ( true );
    }else if (playerInfo.isBestCombo )//历史最佳combo
    {
      lbScore.text = playerInfo.maxCombo.GetValue ().ToString ();
      var trophyCombo =SingletonBase<GameAssetManager>.getInstance ().LoadPrefab ( "Trophy/Trophy_Combo" ,true );
      _trophyGo =GameObject.Instantiate ( trophyCombo ) as GameObject;
      _trophyGo.transform.parent =parentBox.transform;
      _trophyGo.transform.localPosition =Vector3.zero;
      _trophyGo.transform.localRotation =Quaternion.identity;
      lbHistoryType.text = ExtensionFunction.GetLanguage ( "bestcombo_tip_1" );
      lbHistoryInfo.text =ExtensionFunction.GetLanguage ( "bestcombo_tip_2" );
      historyGo.SetActive ( true );
    }else if (playerInfo.isBestPerfect )//最佳perfect
    {
      lbScore.text = playerInfo.perfectCount.GetValue ().ToString ();
      var trophyPerfect =SingletonBase<GameAssetManager>.getInstance ().LoadPrefab ( "Trophy/Trophy_Perfect" ,true );
      _trophyGo =GameObject.Instantiate ( trophyPerfect ) as GameObject;
      _trophyGo.transform.parent =parentBox.transform;
      _trophyGo.transform.localPosition =Vector3.zero;
      _trophyGo.transform.localRotation =Quaternion.identity;
      lbHistoryType.text =ExtensionFunction.GetLanguage ( "bestperfect_tip_1" );
      lbHistoryInfo.text = ExtensionFunction.GetLanguage ( "bestperfect_tip_2" );
      historyGo.SetActive ( true );
    }
    else if (playerInfo.winEndlessFriend!=null )//好友
    {
      content1.gameObject.SetActive ( false );
      content2.gameObject.SetActive ( true );
      // The player's rank is taken as one above the friend's ranking: a friend ranking of 3 gives
      // the player 2 and the friend 3.
      int yourRank =playerInfo.winEndlessFriend.ranking -1; 
      int opnRank =playerInfo.winEndlessFriend.ranking;
      //your--
      if ( yourRank <=3 &&yourRank>0 )
      {
        uGUIPlayTool.LoadTextruePrefab ( "Rank/world_"+yourRank ,imgRank1 ,true );
        lbRank1.gameObject.SetActive ( false );
      }else
      {
        imgRank1.gameObject.SetActive ( false );
        lbRank1.text = yourRank.ToString ();
      }
      //opn--
      if ( opnRank<=3 &&opnRank >0 )
      {
        uGUIPlayTool.LoadTextruePrefab ( "Rank/world_"+opnRank ,imgRank2 ,true );
        lbRank2.gameObject.SetActive ( false );
      }else
      {
        imgRank2.gameObject.SetActive ( false );
        lbRank2.text = opnRank.ToString ();
      }

      // The left side always comes from the local player in GameManager; the right side comes from
      // the friend record.
      lbPlayerName1.text = GameManager._Player.PlayerName;
      lbPlayerName2.text = playerInfo.winEndlessFriend.playerName;

      playerIcon1.SetContent ( GameManager._Player.PlayerIcon ,GameManager._Player.PlayerId );
      playerIcon2.SetContent ( playerInfo.winEndlessFriend.playerIcon ,playerInfo.winEndlessFriend.playerId );

      lbBarScore1.text = playerInfo.curScore.GetValue ().ToString ();
      lbBarScore2.text = playerInfo.winEndlessFriend.score.ToString ();

      var trophyPerfect =SingletonBase<GameAssetManager>.getInstance ().LoadPrefab ( "Trophy/Trophy_Friend" ,true );
      _trophyGo =GameObject.Instantiate ( trophyPerfect ) as GameObject;
      _trophyGo.transform.parent =parentBox.transform;
      _trophyGo.transform.localPosition =Vector3.zero;
      _trophyGo.transform.localRotation =Quaternion.identity;
      historyGo.SetActive ( false );
    }else
    {
      // With no record and no beaten friend, the current score is shown with the general score tip
      // and the score trophy.
      lbScore.text = playerInfo.curScore.GetValue ().ToString ();
      var trophyPerfect =SingletonBase<GameAssetManager>.getInstance ().LoadPrefab ( "Trophy/Trophy_Score" ,true );
      _trophyGo =GameObject.Instantiate ( trophyPerfect ) as GameObject;
      _trophyGo.transform.parent =parentBox.transform;
      _trophyGo.transform.localPosition =Vector3.zero;
      _trophyGo.transform.localRotation =Quaternion.identity;
      lbHistoryType.text = ExtensionFunction.GetLanguage ( "bestscore_tip_3" );
      lbHistoryInfo.text = ExtensionFunction.GetLanguage ( "bestscore_tip_2" );
      historyGo.SetActive ( true );
    }



    // Whichever case ran, the reward box is activated and the 3D UI camera switched only after the
    // trophy has been parented.
    parentBox.SetActive ( true );
    RaceScene.getInstance().ChangeUI3dCam4Trophy();
    base.OnImplent ( script );
  }
  #endregion
}
