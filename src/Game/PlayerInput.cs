/*
 * Turns HUD button events and keyboard keys into the local player's race actions. Each On* handler
 * ignores input while the race is paused for UI. For the local player, the tutorial in
 * GuideManager can also consume or block the press. The handler then calls the matching Do*
 * method, which holds only the effect on PlayerController or on the jump flags. When acting is
 * recorded, the action is appended to PlayerReplay, and in PVP races the start press and the curve
 * releases are also sent through PVPNetwork. Jump input is exposed as two JumpBtnEvent flag pairs
 * that other code reads.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerInput : MonoBehaviour
{
	/// <summary>
	/// isClick tells whether the press or release happened; isUsed is reset to false on each new
	/// event.
	/// </summary>
	public class JumpBtnEvent
	{
		public bool isClick;

		public bool isUsed;
	}

	private PlayerController _playerController;

	private PlayerReplay _playerReplay;

	private bool _isLeftDown;

	private bool _isRightDown;

	/// <summary>
	/// These defaults are replaced in Awake by the GlobalConstant bindings, and SetBtnKey can
	/// change them later.
	/// </summary>
	private KeyCode _startKey = KeyCode.W;

	private KeyCode _jumpKey = KeyCode.Space;

	private KeyCode _nitroKey = KeyCode.A;

	private KeyCode _leftKey = KeyCode.LeftArrow;

	private KeyCode _rightKey = KeyCode.RightArrow;

	private float fingerDownTime;

	private float _lastGuideJumpTime;

	[HideInInspector]
	public JumpBtnEvent jumpBtnDown { get; set; }

	[HideInInspector]
	public JumpBtnEvent JumpBtnUp { get; set; }

	private void Awake()
	{
		jumpBtnDown = new JumpBtnEvent();
		JumpBtnUp = new JumpBtnEvent();
		_startKey = GlobalConstant.StartKey;
		_jumpKey = GlobalConstant.JumpKey;
		_nitroKey = GlobalConstant.NitroKey;
		_leftKey = GlobalConstant.LeftKey;
		_rightKey = GlobalConstant.RightKey;
	}

	private void Start()
	{
		_playerController = GetComponent<PlayerController>();
		_playerReplay = GetComponent<PlayerReplay>();
		// Only the local player subscribes to the HUD buttons; other racers get no input from
		// here.
		if (_playerController.racePlayerInfo.isPlayer)
		{
			UIRacePlayerController.Instance.AddJumpButton_Down(OnBtnJumpDown);
			UIRacePlayerController.Instance.AddJumpButton_Up(OnBtnJumpUp);
			UIRacePlayerController.Instance.AddItemOption_PointClick(OnBtnItemDown);
			UIRacePlayerController.Instance.AddStartButton_Down(OnBtnStartDown);
			UIRacePlayerController.Instance.AddLeftButton_Down(OnBtnLeftDown);
			UIRacePlayerController.Instance.AddLeftButton_Up(OnBtnLeftUp);
			UIRacePlayerController.Instance.AddRightButton_Down(OnBtnRightDown);
			UIRacePlayerController.Instance.AddRightButton_Up(OnBtnRightUp);
			UIRacePlayerController.Instance.AddNitroButton_Down(OnBtnNitroDown);
			UIRacePlayerController.Instance.AddNitroButton_Up(OnBtnNitroUp);
		}
	}

	private void Update()
	{
		// The keys bound in the key settings do what the HUD's buttons do.
		if (!_playerController.racePlayerInfo.isPlayer)
		{
			return;
		}
		if (Input.GetKeyDown(_startKey)) OnBtnStartDown();
		if (Input.GetKeyDown(_jumpKey)) OnBtnJumpDown();
		if (Input.GetKeyUp(_jumpKey)) OnBtnJumpUp();
		if (Input.GetKeyDown(_nitroKey)) OnBtnNitroDown();
		if (Input.GetKeyUp(_nitroKey)) OnBtnNitroUp();
		if (Input.GetKeyDown(_leftKey)) OnBtnLeftDown();
		if (Input.GetKeyUp(_leftKey)) OnBtnLeftUp();
		if (Input.GetKeyDown(_rightKey)) OnBtnRightDown();
		if (Input.GetKeyUp(_rightKey)) OnBtnRightUp();
	}

	private void LateUpdate()
	{
		// A release flag lasts only until the end of the frame it was set in, while
		// jumpBtnDown.isClick stays set until a release clears it.
		JumpBtnUp.isClick = false;
	}

	public float getFingerDownTimeDiff()
	{
		// While the button is held this is the hold time; after a release fingerDownTime is 0, so
		// the result equals Time.time, for example 42 at 42 s of play.
		return Time.time - fingerDownTime;
	}

	public void OnBtnStartDown()
	{
		if (RaceManager.getInstance().isPause4UI)
		{
			return;
		}
		// During the tutorial a press goes through only when the guide allows a click, and it then
		// also advances the guide.
		if (_playerController.isPlayer && GuideManager.getInstance().isInGuide)
		{
			if (GuideManager.getInstance().canGuideClick)
			{
				GuideManager.getInstance().DoGuide(0);
			}
			else
			{
				return;
			}
		}
		DoBtnStartDown();
		if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
		{
			_playerReplay.AddAct(PlayerActType.BtnStartDown);
		}
		if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP)
		{
			PVPNetwork.getInstance().DoSyncAction(PlayerActType.BtnStartDown);
		}
	}

	public void DoBtnStartDown()
	{
		_playerController.StartRun(false);
	}

	public void OnBtnItemDown()
	{
		if (!RaceManager.getInstance().isPause4UI)
		{
			DoBtnItemDown();
		}
	}

	public void DoBtnItemDown()
	{
		_playerController.PlayerThrow();
	}

	public void OnBtnJumpDown()
	{
		if (RaceManager.getInstance().isPause4UI)
		{
			return;
		}
		if (_playerController.isPlayer)
		{
			// With the guide's gap limit on, a jump less than 0.6 s after the last guide-advancing
			// jump is dropped, for example a press at 10.4 s after one at 10.0 s.
			if (GuideManager.getInstance().isJumpGapLimit && Time.time - _lastGuideJumpTime < 0.6f)
			{
				return;
			}
			if (GuideManager.getInstance().isInGuide)
			{
				if (GuideManager.getInstance().canGuideClick)
				{
					GuideManager.getInstance().DoGuide(0);
					_lastGuideJumpTime = Time.time;
				}
				else
				{
					return;
				}
			}
		}
		DoBtnJumpDown();
		if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
		{
			_playerReplay.AddAct(PlayerActType.BtnJumpDown);
		}
	}

	public void DoBtnJumpDown()
	{
		// Marks the new press as not yet used and clears any pending release.
		jumpBtnDown.isClick = true;
		jumpBtnDown.isUsed = false;
		JumpBtnUp.isClick = false;
		fingerDownTime = Time.time;
	}

	public void OnBtnJumpUp()
	{
		if (RaceManager.getInstance().isPause4UI)
		{
			return;
		}
		DoBtnJumpUp();
		if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
		{
			_playerReplay.AddAct(PlayerActType.BtnJumpUp);
		}
	}

	public void DoBtnJumpUp()
	{
		jumpBtnDown.isClick = false;
		JumpBtnUp.isClick = true;
		JumpBtnUp.isUsed = false;
		// Zeroed so that getFingerDownTimeDiff stops measuring a hold.
		fingerDownTime = 0f;
	}

	public void OnBtnLeftDown()
	{
		if (RaceManager.getInstance().isPause4UI)
		{
			return;
		}
		if (_playerController.isPlayer)
		{
			if (GuideManager.getInstance().isInGuide)
			{
				if (GuideManager.getInstance().canGuideClick)
				{
					GuideManager.getInstance().DoGuide(0);
				}
				else
				{
					return;
				}
			}
			// For the local player, a press on either side starts the HUD's curve QTE; both sides
			// then go to DoCurveQTEBase for every racer.
			UIRacePlayerController.Instance.curveQTE_Imp.OnQteBtnClick();
		}
		DoBtnLeftDown();
		if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
		{
			_playerReplay.AddAct(PlayerActType.BtnLeftDown);
		}
	}

	public void DoBtnLeftDown()
	{
		_playerController.DoCurveQTEBase();
	}

	public void OnBtnLeftUp()
	{
		if (RaceManager.getInstance().isPause4UI)
		{
			return;
		}
		if (_playerController.isPlayer)
		{
			// Outside the tutorial, a release after a long tap on the left area shows guide 102198
			// instead of resolving the curve.
			if (!GuideManager.getInstance().isInGuide && GuideManager.getInstance().isLongTap && GuideManager.getInstance().curFingerPosType == FingerPosType.Left)
			{
				GuideManager.getInstance().ShowGuide(102198);
				return;
			}
			// During a curve guide the release is swallowed entirely.
			if (GuideManager.getInstance().isCurveGuide)
			{
				return;
			}
			if (GuideManager.getInstance().isInGuide && GuideManager.getInstance().curFingerType == FingerTouchType.RELEASE && GuideManager.getInstance().curFingerPosType == FingerPosType.Left)
			{
				GuideManager.getInstance().DoGuide(0);
			}
		}
		// The QTE module grades the release; a None result stops here, so nothing is applied,
		// recorded or synced.
		QTEResult qTEResult = UIRacePlayerController.Instance.curveQTE_Imp.OnQteBtnUp(false);
		if (qTEResult == QTEResult.None)
		{
			return;
		}
		DoBtnLeftUp(qTEResult);
		if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
		{
			_playerReplay.AddAct(PlayerActType.BtnLeftUp, qTEResult);
		}
		if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP)
		{
			PVPNetwork.getInstance().DoSyncAction(PlayerActType.BtnLeftUp, qTEResult);
		}
	}

	public void DoBtnLeftUp(QTEResult result)
	{
		// The local player scores the grade and sees its popup through DoCurveResult; other racers
		// only get the controller's curve effect.
		if (_playerController.isPlayer)
		{
			DoCurveResult(result);
		}
		else
		{
			_playerController.DoCurveQTEExtra(result);
		}
	}

	public void OnBtnRightDown()
	{
		if (RaceManager.getInstance().isPause4UI)
		{
			return;
		}
		if (_playerController.isPlayer)
		{
			if (GuideManager.getInstance().isInGuide)
			{
				if (GuideManager.getInstance().canGuideClick)
				{
					GuideManager.getInstance().DoGuide(0);
				}
				else
				{
					return;
				}
			}
			UIRacePlayerController.Instance.curveQTE_Imp.OnQteBtnClick();
		}
		DoBtnRightDown();
		if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
		{
			_playerReplay.AddAct(PlayerActType.BtnRightDown);
		}
	}

	public void DoBtnRightDown()
	{
		_playerController.DoCurveQTEBase();
	}

	public void OnBtnRightUp()
	{
		if (RaceManager.getInstance().isPause4UI)
		{
			return;
		}
		if (_playerController.isPlayer)
		{
			if (!GuideManager.getInstance().isInGuide && GuideManager.getInstance().isLongTap && GuideManager.getInstance().curFingerPosType == FingerPosType.Right)
			{
				GuideManager.getInstance().ShowGuide(102199);
				return;
			}
			if (GuideManager.getInstance().isCurveGuide)
			{
				return;
			}
			if (GuideManager.getInstance().isInGuide && GuideManager.getInstance().curFingerType == FingerTouchType.RELEASE && GuideManager.getInstance().curFingerPosType == FingerPosType.Right)
			{
				GuideManager.getInstance().DoGuide(0);
			}
		}
		// Like the left release but with the right flag; here every grade, None included, goes on
		// to be applied, recorded and synced.
		QTEResult qTEResult = UIRacePlayerController.Instance.curveQTE_Imp.OnQteBtnUp(true);
		DoBtnRightUp(qTEResult);
		if (RaceScene.getInstance().isRecordAct && _playerController.isPlayer)
		{
			_playerReplay.AddAct(PlayerActType.BtnRightUp, qTEResult);
		}
		if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP)
		{
			PVPNetwork.getInstance().DoSyncAction(PlayerActType.BtnRightUp, qTEResult);
		}
	}

	public void DoBtnRightUp(QTEResult result)
	{
		if (_playerController.isPlayer)
		{
			DoCurveResult(result);
		}
		else
		{
			_playerController.DoCurveQTEExtra(result);
		}
	}

	private void DoCurveResult(QTEResult result)
	{
		// AddFruitCount returns the points for this grade, and they are added to the score; only
		// Perfect and Good show a HUD popup.
		int score = _playerController.racePlayerInfo.AddFruitCount(result, FruitType.None);
		_playerController.AddScore(score);
		if (result == QTEResult.Perfect || result == QTEResult.Good)
		{
			UIRacePlayerController.Instance.ShowQTEResult(result, QTEInfoType.Curve);
		}
		_playerController.DoCurveQTEExtra(result);
	}

	public void OnBtnNitroDown()
	{
		// Nitro input is ignored during the ready countdown as well as while paused.
		if (RaceManager.getInstance().raceInfo.raceState == RaceState.ReadyCountDown || RaceManager.getInstance().isPause4UI)
		{
			return;
		}
		if (_playerController.isPlayer && GuideManager.getInstance().isInGuide)
		{
			if (GuideManager.getInstance().canGuideClick)
			{
				GuideManager.getInstance().DoGuide(0);
			}
			else
			{
				return;
			}
		}
		// The HUD module releases nitro only for the local player, and not while it is
		// obstacle-stopped, climbing or in any of the three hit states; this handler does not call
		// DoBtnNitroDown itself.
		if (_playerController.isPlayer && _playerController.playerState != PlayerState.ObstacleStay && _playerController.playerState != PlayerState.Climbing && _playerController.playerState != PlayerState.Hit01 && _playerController.playerState != PlayerState.Hit02 && _playerController.playerState != PlayerState.Hit03)
		{
			UIRacePlayerController.Instance.nitroModule_Imp.OnNitroRelease();
			if (RaceScene.getInstance().isRecordAct)
			{
				_playerReplay.AddAct(PlayerActType.NitroStart);
			}
		}
	}

	public void DoBtnNitroDown()
	{
		_playerController.StartNitro();
	}

	public void OnBtnNitroUp()
	{
		if (RaceManager.getInstance().raceInfo.raceState == RaceState.ReadyCountDown || RaceManager.getInstance().isPause4UI)
		{
			return;
		}
		if (_playerController.isPlayer)
		{
			// Outside the tutorial, a long tap on the nitro area shows guide 100699 instead of
			// stopping the nitro effect.
			if (!GuideManager.getInstance().isInGuide && GuideManager.getInstance().isLongTap && GuideManager.getInstance().curFingerPosType == FingerPosType.Nitro)
			{
				GuideManager.getInstance().ShowGuide(100699);
				return;
			}
			UIRacePlayerController.Instance.nitroModule_Imp.StopNitroEffect();
			if (RaceScene.getInstance().isRecordAct)
			{
				_playerReplay.AddAct(PlayerActType.NitroEnd);
			}
		}
	}

	public void DoBtnNitroUp()
	{
		_playerController.StopNitro();
	}

	public void SetBtnKey(KeyCode startKey, KeyCode jumpKey, KeyCode nitroKey, KeyCode leftKey, KeyCode rightKey)
	{
		_startKey = startKey;
		_jumpKey = jumpKey;
		_nitroKey = nitroKey;
		_leftKey = leftKey;
		_rightKey = rightKey;
	}

	public KeyCode[] GetBtnKey()
	{
		// Same order as SetBtnKey's parameters: start, jump, nitro, left, right.
		return new KeyCode[5] { _startKey, _jumpKey, _nitroKey, _leftKey, _rightKey };
	}
}
