/*
 * Plays back a recorded action list to drive a player. Start loads the recorded replay string into
 * PlayerReplay; with no replay the component disables itself, so Update never runs. While the race
 * scene reports AI as active, Update first nudges a stalled player, then DoAI takes the current
 * recorded action and tests whether it is due, either by race run time or by nearness in distance
 * and position. DoAct then turns that action into PlayerInput, PlayerController or
 * PlayerBuffController calls, and PlayerReplay marks it finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public class PlayerAI : MonoBehaviour {
	private PlayerBuffController _playerBuffController;
	
	private PlayerController _playerController;

	private PlayerInput _playerInput;
	
	private PlayerReplay _playerReplay;

	/// <summary>
	/// The last position where movement was seen, and the seconds spent since then within 0.1 units
	/// of it.
	/// </summary>
	private Vector3 _lastPos = Vector3.zero;
	
	private float _speed0Time;

	private bool _isAIDown;

	/// <summary>
	/// Offset added to each recorded actTime before it is compared with the race run time.
	/// </summary>
	private float _fixedTime;

	private List<PlayerActionInfo> pvpActionInfoList;

	/// <summary>
	/// Set while a curve QTE waits for a recorded left or right release; DoAct clears it when one
	/// arrives.
	/// </summary>
	private bool isWaitCurveAct;


	public void StartCurveQTE(){
		isWaitCurveAct = true;
	}

	public void EndCurveQTE(){
		// A curve QTE that ends with no recorded release is scored as a Miss.
		if(isWaitCurveAct){
			_playerController.DoCurveQTEExtra(QTEResult.Miss);
		}
	}

	void Start () {
		_playerBuffController = GetComponent<PlayerBuffController>();
		_playerController = GetComponent<PlayerController>();
        _playerInput = GetComponent<PlayerInput>();
        _playerReplay = GetComponent<PlayerReplay>();

        if(_playerController.racePlayerInfo.playerReplay != null && _playerController.racePlayerInfo.playerReplay.Length > 0)
        {
        	_playerReplay.InitWithStr(_playerController.racePlayerInfo.playerReplay);
        }else{
        	enabled = false;
        	pvpActionInfoList = new List<PlayerActionInfo>();
        }
	}
	
	// Update is called once per frame
	void  Update(){
        if (!RaceScene.getInstance().isDoingAI())
        {
            return;
        }

		if(Vector3.Distance(_lastPos, transform.position) < 0.1f)
		{
			_speed0Time += Time.deltaTime;
			// Stall handling: after 1.5 cumulative seconds within 0.1 units, nitro is released if
			// active, otherwise a jump is pressed. The timer then resets, so a stuck player
			// retries every 1.5 seconds.
			if(_speed0Time >=  1.5f)
			{
				if(_playerController.IsNitroState())
				{
					_playerInput.DoBtnNitroUp();
				}
				else
				{
					StartCoroutine(DoAIJump1st());
				}

				_speed0Time = 0.0f;
				
			}
		}else{
     		_lastPos = transform.position;
     		_speed0Time = 0.0f;
		}

		DoAI();
	}

	IEnumerator DoAIJump1st(){
		
		_playerInput.OnBtnJumpDown();
        // The button is held across two end-of-frame waits so input code sees a press and a
        // separate release.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        _playerInput.OnBtnJumpUp();
    
        yield break;
	}

	private float CalcDistanceDiff(RacePlayerInfo racePlayerInfo,PlayerActionInfo actInfo){
		
		// Stays -1 when a second key waypoint was recorded, the player has moved, and the player
		// can't be controlled.
		float distDiff = -1;

		if(_playerReplay.distance2ndKeyWp != 0)
		{
			if(racePlayerInfo.distance.GetValue() == 0)
			{
				distDiff = racePlayerInfo.distance.GetValue() - actInfo.distance;
			}else
			{
				if(racePlayerInfo.isCanControl)
				{
					// Progress is measured from each run's own key waypoint. Example: player at
					// 120 with key 100 gives 20, action at 115 with key 90 gives 25, so the
					// difference is -5.
					float mainDiff = racePlayerInfo.distance.GetValue() - racePlayerInfo.distance2ndKeyWp;
					float preDiff  = actInfo.distance - _playerReplay.distance2ndKeyWp;
					distDiff = mainDiff - preDiff;
				}
			}
		}else
		{
			distDiff = racePlayerInfo.distance.GetValue() - actInfo.distance;
		}
		
		return distDiff;
	}


	private bool CheckDist(PlayerActionInfo actInfo,float distDiff){
		
		// A wpIndex of -1 means the action is matched by distance within 0.8; otherwise the
		// waypoint index may differ by at most one (current 5, action 6 passes).
		if(actInfo.wpIndex == -1)
		{
			if(Mathf.Abs(distDiff) < 0.8f)
			{
				return true;
			}
			return false;

		}else{
			
			int distWp = Mathf.Abs(_playerController.GetCurrentWaypointIndex() - actInfo.wpIndex);
			if(distWp <= 1)
			{
				return true;
			}
		}

		return false;
	}

	void DoAI(){
		
		RacePlayerInfo racePlayerInfo = _playerController.racePlayerInfo;

		PlayerActionInfo actInfo = _playerReplay.GetCurrentActInfo();
		
		if(actInfo == null)
		{
			return;
		}

		if(actInfo.actType == (int)PlayerActType.RunTime)
		{
		
			PlayerActType actType = (PlayerActType)actInfo.actType;

			float actTime = actInfo.actTime + _fixedTime;

			// In ShowLevel races a timed action fires at once, whatever the run time.
			if(actTime <= racePlayerInfo.runTime.GetValue() 
				|| SingletonBase<RaceManager>.getInstance().raceInfo.raceType == RaceType.ShowLevel)
			{
				DoAct(actInfo);
				_playerReplay.FinsihActInfo(actInfo);
			}
						
		}else{

			float distDiff = CalcDistanceDiff(racePlayerInfo,actInfo);
			
			float dist = Vector3.Distance(transform.position,actInfo.pos);
			
			Vector3 actorPos = actInfo.pos;
			Vector3 posDiff = actorPos - transform.position;
			posDiff.y = 0;
			
			float forwardDot = Vector3.Dot(transform.forward,posDiff.normalized);

			if(CheckDist(actInfo,distDiff))
			{
				// Inside the window, the action fires when the player is within 0.1 of its
				// recorded position or that position lies behind the facing direction. Otherwise
				// it waits for a later frame.
				if(Mathf.Abs(dist) < 0.1f || forwardDot < 0f){
					PlayerActType actType = (PlayerActType)actInfo.actType;

					float actTime = actInfo.actTime + _fixedTime;

					DoAct(actInfo);
					_playerReplay.FinsihActInfo(actInfo);

				}else{
					return;
				}
			}
			
		}
		
	}

	void DoAct(PlayerActionInfo actionInfo)
	{
		PlayerActType actType = (PlayerActType)actionInfo.actType;
		
		QTEResult result = (QTEResult)actionInfo.qteResult;
		
			//速度差修正掉与此
			if(actionInfo.speed!=0)
			{
				_playerController.SetRacePlayerSpeed(actionInfo.speed);
			}

		switch(actType)
		{
				
			case PlayerActType.BtnStartDown:
				_playerInput.DoBtnStartDown();
				break;

			case PlayerActType.BtnJumpDown:
				_playerInput.DoBtnJumpDown();
				break;
	
			case PlayerActType.BtnJumpUp:
				_playerInput.DoBtnJumpUp();
				break;
				
			case PlayerActType.BtnLeftDown:
				_playerInput.DoBtnLeftDown();
				break;
			
			case PlayerActType.BtnLeftUp:
				_playerInput.DoBtnLeftUp(result);
				// Clearing the flag here stops EndCurveQTE from turning the recorded result into a
				// Miss.
				isWaitCurveAct = false;
				break;
				
			case PlayerActType.BtnRightDown:
				_playerInput.DoBtnRightDown();
				break;
			
			case PlayerActType.BtnRightUp:
				_playerInput.DoBtnRightUp(result);
				isWaitCurveAct = false;
				break;
				
			case PlayerActType.NitroStart:
				_playerInput.DoBtnNitroDown();
				break;
				
			case PlayerActType.NitroEnd:
				_playerInput.DoBtnNitroUp();
				break;

			case PlayerActType.DestroyGo:
			case PlayerActType.ForceSyncPos:
				_playerController.PlayerSyncPos(actionInfo);
				break;

			
			case PlayerActType.PVPDead:
				RaceScene.getInstance().FinishRacingWithResult(false,this._playerController,false,LoseType.None,false);
				break;

			case PlayerActType.MarioStart:
				_playerController.PlayerMarioBegin();
				break;

			case PlayerActType.MarioEnd:
				_playerController.PlayerMarioEnd(false);
				break;


			case PlayerActType.JumpShoesStart:
			    // extInfo holds "height_count", for example "1.5_2", which gives height 1.5 and 2
			    // extra jumps. The height is parsed with invariant culture, so '.' is the decimal
			    // separator in every locale.
			    string[] array = actionInfo.extInfo.Split('_');

				float height = float.Parse(array[0], CultureInfo.InvariantCulture);
				int extendJumpCount = Int32.Parse(array[1]);

				var buffArg = new JumpHeightBuff(height,extendJumpCount);
				_playerController.PlayerBuffJumpBegin(buffArg);
				break;

			case PlayerActType.JumpShoesEnd:
				_playerController.PlayerBuffJumpEnd();
				break;

			case PlayerActType.ShieldStart:
				_playerBuffController.ConstructBuffTaskNode(10014,null,false);
				break;

			case PlayerActType.ShieldEnd:
				break;

			case PlayerActType.MagnetStart:
				_playerController.PlayerMagnetBegin(2.3f);
				break;

			case PlayerActType.MagnetEnd:

				_playerController.PlayerMagnetEnd();
				break;

			case PlayerActType.UFO:
				_playerBuffController.DoUFO4AI(actionInfo.extInfo);
				break;
				
			default:
				Debug.Log("unknown action " + actType);
				break;
				
		}
		
	}

}
