/*
 * Builds and switches the particle effects that follow one racer. Awake caches the
 * PlayerController on the same object. InitEffect must run before the other public methods,
 * because it instantiates most effects and many Do methods read those fields directly. The
 * remaining effects are instantiated on their first Play and are only reactivated after that.
 * PlayStateEffect maps each PlayerState change to effects and then updates the umbrella and bag
 * props, while each Do method starts or stops one effect on request; playback is driven by
 * SendMessage calls such as PlayEffect, StopEffect and PrewarmEffect, which components on the
 * prefabs handle.
 */
using UnityEngine;

public class PlayerEffectController : MonoBehaviour
{
	/// <summary>
	/// Shown in the AirSliding and Fly states and hidden in every other state PlayStateEffect
	/// receives; ignored when unset.
	/// </summary>
	public Transform extraUmbrella;
	/// <summary>
	/// When set, InitEffect also builds the four extra effects under extraEffectTrans and
	/// PlayerExtraTrans toggles them; the bag itself shows only in AirSliding and the two curve
	/// states.
	/// </summary>
	public Transform extraBag;
	/// <summary>
	/// Parent for the bag-related effects, which sit at its origin instead of the player's.
	/// </summary>
	public Transform extraEffectTrans;
	/// <summary>
	/// Win effects chosen by avatar type in PlayStateEffect: every handled type uses index 0 and
	/// two of them also use index 1, so the array needs that many entries. All are deactivated at
	/// init when particle quality is Low.
	/// </summary>
	public Transform[] rmbEffectTrans;
	/// <summary>
	/// Hidden at the start of every PlayStateEffect call and shown again only for AirSliding.
	/// </summary>
	public Transform airSlideEffectTrans;
	public Transform raceWinEffectTrans;
	public Transform raceLoseEffectTrans;
	
	/// <summary>
	/// Cached in Awake; supplies racePlayerInfo, the isPlayer and isShowLevel flags, the
	/// running-state check and the nitro tail calls.
	/// </summary>
	private PlayerController _playerController;

	/// <summary>
	/// Parent for the fire circle hit effect; while it is unset, DoEffectFireCircle does nothing.
	/// </summary>
	public GameObject effectFireParent;
	
	#region Active 
	/// <summary>
	/// The jump effects are instantiated without a parent at a world position, so once played they
	/// stay where the jump started instead of moving with the player.
	/// </summary>
	GameObject _effectJump=null;
	GameObject _effectJump2nd=null;
	/// <summary>
	/// Each of the following fields is filled either by InitEffect or by the first Play of its Do
	/// method; the lazily filled ones stay null until then, which is why their Stop branches check
	/// for null.
	/// </summary>
	GameObject _effectSprint=null;
	GameObject _effectDrift=null;
	GameObject _effectSlowRun=null;
	/// <summary>
	/// Head and tail nitro effects; either can stay null depending on the branch InitEffect takes,
	/// so DoEffectNitro checks both.
	/// </summary>
	GameObject _effectNitroHead=null;
	GameObject _effectNitroTail=null;
	GameObject _effectSpeedLineH=null;
	GameObject _effectSpeedLineV=null;
	UFOBig _effectUFO=null;
	GameObject _effectFireCircle=null;
	GameObject _effectScoreTimes=null;
	GameObject _effectGoldTimes=null;
	GameObject _effectShield=null;
	GameObject _effectShieldEnd=null;
	GameObject _effectJumpBuff=null;
	GameObject _effectMagnet=null;
	GameObject _effectMarioHit=null;
	GameObject _effectMarioRun=null;
	GameObject _effectMarioLand=null;
	GameObject _effectFinishLineHit=null;
	GameObject _effectShieldSkill=null;
	GameObject _effectShieldSkillEnd=null;
	GameObject _effectShieldSkill2=null;
	GameObject _effectWall=null;
	/// <summary>
	/// Created only for the local player (isPlayer).
	/// </summary>
	GameObject _effectHeadMark;
	/// <summary>
	/// Four bag-related effects, created only when extraBag is set; after each PlayerExtraTrans
	/// call, at most one of them is active.
	/// </summary>
	GameObject _effectExtraNitro;
	GameObject _effectExtraAirSlide;
	GameObject _effectExtraCurveLeft;
	GameObject _effectExtraCurveRight;
	GameObject _effectTeleport=null;
	/// <summary>
	/// Stays null when no landing prefab matches either the avatar type or the rabbit id.
	/// </summary>
	GameObject _effectLanding=null;
	/// <summary>
	/// Created only for rabbitId 15 on a show level.
	/// </summary>
	GameObject _effectBossAttack=null;
	#endregion
	
	/// <summary>
	/// InitEffect and most Do methods read _playerController, so this lookup must succeed first; it
	/// expects a PlayerController on the same GameObject.
	/// </summary>
	void Awake()
	{
		_playerController = GetComponent<PlayerController>();
	}

	/// <summary>
	/// Instantiates the race-long effects in one pass, choosing variants from the scene, the
	/// rabbit, the avatar, the nitro equipment and the skills. Effects parented to the player get
	/// their local position, rotation and scale reset, so they sit at its origin whatever
	/// Instantiate used. Some start hidden and are shown later by their Do method; others receive
	/// PlayEffect or PrewarmEffect right away.
	/// </summary>
	public void InitEffect(){
		// The scene's effectSuffix selects the run and land variants below.
		DataSceneRes scene=SingletonBase<ConfigDataModel>.getInstance().GetSceneRes(RaceScene.getInstance().sceneResId);

		// When LoadPrefab returns null for the scene-specific name, the _des variant is loaded
		// instead; the land effect below follows the same rule.
		Object objMarioRun=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_Big_Run_"+scene.effectSuffix,true);
		if(objMarioRun==null){
			objMarioRun=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_Big_Run_des",true);
		}
		// Instantiated at the player's position, then parented with its local values reset.
		_effectMarioRun=Instantiate(objMarioRun,this.transform.position,Quaternion.identity) as GameObject;
		_effectMarioRun.transform.parent =this.transform;
		_effectMarioRun.transform.localPosition =Vector3.zero;
		_effectMarioRun.transform.localRotation =Quaternion.identity;
		_effectMarioRun.transform.localScale = Vector3.one;

		Object objMarioLand=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_Big_Land_"+scene.effectSuffix,true);
		if(objMarioLand==null){
			objMarioLand=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_Big_Land_des",true);
		}
		_effectMarioLand=Instantiate(objMarioLand,this.transform.position,Quaternion.identity) as GameObject;
		_effectMarioLand.transform.parent =this.transform;
		_effectMarioLand.transform.localPosition =Vector3.zero;
		_effectMarioLand.transform.localRotation =Quaternion.identity;
		_effectMarioLand.transform.localScale = Vector3.one;
		
		Object objEffectJump=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","EffectJump");
		// Placed 0.2 units ahead along the player's forward axis and left unparented;
		// PlayStateEffect moves it there again before each replay.
		_effectJump = Instantiate(objEffectJump,this.transform.position+transform.forward*0.2f,Quaternion.identity) as GameObject;
		_effectJump.transform.localScale = Vector3.one;
		_effectJump.SendMessage("PlayEffect");
        
		Object objEffectJump2nd=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","EffectJump2nd");
		_effectJump2nd = Instantiate(objEffectJump2nd,this.transform.position+transform.forward*0.2f,Quaternion.identity) as GameObject;
		_effectJump2nd.transform.localScale = Vector3.one;
		_effectJump2nd.SendMessage("PlayEffect");

		Object objEffectDrift=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_char_drift");
		_effectDrift=Instantiate(objEffectDrift) as GameObject;
		_effectDrift.transform.parent =this.transform;
		_effectDrift.transform.localPosition =Vector3.zero;
		_effectDrift.transform.localRotation =Quaternion.identity;
		_effectDrift.transform.localScale = Vector3.one;
		_effectDrift.SetActive(false);
	
		Object objEffectSprint=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","EffectSprint");
		_effectSprint=Instantiate(objEffectSprint) as GameObject;
		_effectSprint.transform.parent =this.transform;
		_effectSprint.transform.localPosition =Vector3.zero;
		_effectSprint.transform.localRotation =Quaternion.identity;
		_effectSprint.transform.localScale = Vector3.one;
		_effectSprint.SendMessage("PlayEffect");
		
		Object objEffectSlowRun=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_char_speeddown");
		_effectSlowRun=Instantiate(objEffectSlowRun) as GameObject;
		_effectSlowRun.transform.parent =this.transform;
		_effectSlowRun.transform.localPosition =Vector3.zero;
		_effectSlowRun.transform.localRotation =Quaternion.identity;
		_effectSlowRun.transform.localScale = Vector3.one;
		_effectSlowRun.SetActive(false);

		Object objEffectTeleport=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_chengshi_chukou");
		_effectTeleport=Instantiate(objEffectTeleport) as GameObject;
		_effectTeleport.transform.parent =this.transform;
		_effectTeleport.transform.localPosition =Vector3.zero;
		_effectTeleport.transform.localRotation =Quaternion.identity;
		_effectTeleport.transform.localScale = Vector3.one;
		_effectTeleport.SendMessage("PlayEffect");

		// rabbitId 15 gets its own fixed pair of nitro prefabs; every other racer gets at most a
		// head effect, taken from its nitro equipment.
		if(_playerController.racePlayerInfo.rabbitBase.rabbitId == 15){
			Object objEffectNitroHead=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","effect_nitro_1500_1");
			_effectNitroHead=Instantiate(objEffectNitroHead) as GameObject;
			_effectNitroHead.transform.parent =this.transform;
			_effectNitroHead.transform.localPosition =Vector3.zero;
			_effectNitroHead.transform.localRotation =Quaternion.identity;
			_effectNitroHead.transform.localScale = Vector3.one;
			_effectNitroHead.SetActive(false);
			
			Object objEffectNitroTail=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","effect_nitro_1500_2");
			_effectNitroTail=Instantiate(objEffectNitroTail) as GameObject;
			_effectNitroTail.transform.parent =this.transform;
			_effectNitroTail.transform.localPosition =Vector3.zero;
			_effectNitroTail.transform.localRotation =Quaternion.identity;
			_effectNitroTail.transform.localScale = Vector3.one;
			// The tail receives PrewarmEffect instead of being hidden, unlike the head.
			_effectNitroTail.SendMessage("PrewarmEffect");

			// This is the only path that creates the boss attack effect, and DoEffectBossAttack
			// needs it.
			if(_playerController.isShowLevel){
				Object objBossAttack=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_kaichang_boss1_b");
				_effectBossAttack=Instantiate(objBossAttack) as GameObject;
				_effectBossAttack.transform.parent =this.transform;
				_effectBossAttack.transform.localPosition =Vector3.zero;
				_effectBossAttack.transform.localRotation =Quaternion.identity;
				_effectBossAttack.transform.localScale = Vector3.one;
				_effectBossAttack.SetActive(false);
			}
		}else{
			// Requires equipment and a nitroEquipmentLevel of at least 25. At level 24, or with no
			// equipment, _effectNitroHead stays null and nitro then shows only the speed lines and
			// the controller's tail.
			if(_playerController.racePlayerInfo.nitroEquipment!=null && _playerController.racePlayerInfo.nitroEquipmentLevel>=25){
				Object objEffectNitroHead=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect",_playerController.racePlayerInfo.nitroEquipment.effect1);
				_effectNitroHead=Instantiate(objEffectNitroHead) as GameObject;
				_effectNitroHead.transform.parent =this.transform;
				// The offset differs per rabbit id and comes from the equipment's
				// GetEffect1PosAdjust.
				_effectNitroHead.transform.localPosition =_playerController.racePlayerInfo.nitroEquipment.GetEffect1PosAdjust(_playerController.racePlayerInfo.rabbitBase.rabbitId);
				_effectNitroHead.transform.localRotation =Quaternion.identity;
				_effectNitroHead.transform.localScale = Vector3.one;
				_effectNitroHead.SetActive(false);
			}
		}
		
		Object objEffectSpeedLineH=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_char_nitro_2");
		_effectSpeedLineH=Instantiate(objEffectSpeedLineH) as GameObject;
		_effectSpeedLineH.transform.parent =this.transform;
		_effectSpeedLineH.transform.localPosition =Vector3.zero;
		_effectSpeedLineH.transform.localRotation =Quaternion.identity;
		_effectSpeedLineH.transform.localScale = Vector3.one;
		_effectSpeedLineH.SetActive(false);
		
		Object objEffectSpeedLineV=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_char_nitro_3");
		_effectSpeedLineV=Instantiate(objEffectSpeedLineV) as GameObject;
		_effectSpeedLineV.transform.parent =this.transform;
		_effectSpeedLineV.transform.localPosition =Vector3.zero;
		// Turned 90 degrees around local X, the only effect here given a non-identity rotation.
		_effectSpeedLineV.transform.localRotation =Quaternion.Euler(new Vector3(90f,0f,0f));
		_effectSpeedLineV.transform.localScale = Vector3.one;
		_effectSpeedLineV.SetActive(false);
		
		Object objEffectMarioHit=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_Bighit");
		_effectMarioHit=Instantiate(objEffectMarioHit) as GameObject;
		_effectMarioHit.transform.parent =this.transform;
		_effectMarioHit.transform.localPosition =Vector3.zero;
		_effectMarioHit.transform.localRotation =Quaternion.identity;
		_effectMarioHit.transform.localScale = Vector3.one;
		_effectMarioHit.SetActive(false);
		
		Object objEffectFinishLineHit=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_sprintline_hit",true);
		_effectFinishLineHit=Instantiate(objEffectFinishLineHit) as GameObject;
		_effectFinishLineHit.transform.parent =this.transform;
		_effectFinishLineHit.transform.localPosition =Vector3.zero;
		_effectFinishLineHit.transform.localRotation =Quaternion.identity;
		_effectFinishLineHit.transform.localScale = Vector3.one;
		_effectFinishLineHit.SendMessage("PlayEffect");

		Object objEffectScoreTimes=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_prop_double_score",true);
		_effectScoreTimes=Instantiate(objEffectScoreTimes) as GameObject;
		_effectScoreTimes.transform.parent =this.transform;
		_effectScoreTimes.transform.localPosition =Vector3.zero;
		_effectScoreTimes.transform.localRotation =Quaternion.identity;
		_effectScoreTimes.transform.localScale = Vector3.one;
		_effectScoreTimes.SendMessage("PrewarmEffect"); //先预热一下

		
		Object objWall=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_beiji_qiang",true);
		_effectWall=Instantiate(objWall) as GameObject;
		_effectWall.transform.parent =this.transform;
		_effectWall.transform.localPosition =Vector3.zero;
		_effectWall.transform.localRotation =Quaternion.identity;
		_effectWall.transform.localScale = Vector3.one;
		_effectWall.SendMessage("PlayEffect");

		// Looked up first by avatar type, then by rabbit id; if neither loads, no landing effect
		// is created.
		Object objLanding=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_luodi_"+_playerController.racePlayerInfo.rabbitAvatar.avatType,true);
		if(objLanding==null){
			objLanding=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_luodi_"+_playerController.racePlayerInfo.rabbitBase.rabbitId,true);
		}
		if(objLanding!=null){
			_effectLanding=Instantiate(objLanding) as GameObject;
			_effectLanding.transform.parent =this.transform;
			_effectLanding.transform.localPosition =Vector3.zero;
			_effectLanding.transform.localRotation =Quaternion.identity;
			_effectLanding.transform.localScale = Vector3.one;
		}
		// PlayerExtraTrans checks the same condition before touching the four extra effects, so
		// they exist whenever it reaches them.
		if(extraBag!=null)
		{
			string effectNitro="Effect_GSC_PS_danqi";
			// Any skill with id 132 in the list switches the prefab; the loop does not stop at the
			// first match, but no later entry switches it back.
			for(int i=0;i<_playerController.racePlayerInfo.skillInfoList.Count;i++)
			{
				RacePlayerSkillInfo info=_playerController.racePlayerInfo.skillInfoList[i];
				if(info.skillId==132)
				{
					effectNitro="Effect_GSC_jineng2";
				}
			}
			Object objEffectNitro=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect",effectNitro);
			_effectExtraNitro=Instantiate(objEffectNitro) as GameObject;
			// Parented to extraEffectTrans, not to the player, like the three effects after it.
			_effectExtraNitro.transform.parent =extraEffectTrans;
			_effectExtraNitro.transform.localPosition =Vector3.zero;
			_effectExtraNitro.transform.localRotation =Quaternion.identity;
			_effectExtraNitro.transform.localScale = Vector3.one;
			_effectExtraNitro.SetActive(false);

			Object objEffectAirSlide=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_GSC_PS_huaxiang");
			_effectExtraAirSlide=Instantiate(objEffectAirSlide) as GameObject;
			_effectExtraAirSlide.transform.parent =extraEffectTrans;
			_effectExtraAirSlide.transform.localPosition =Vector3.zero;
			_effectExtraAirSlide.transform.localRotation =Quaternion.identity;
			_effectExtraAirSlide.transform.localScale = Vector3.one;
			_effectExtraAirSlide.SetActive(false);

			Object objEffectCurveLeft=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_GSC_PS_piaoyiL");
			_effectExtraCurveLeft=Instantiate(objEffectCurveLeft) as GameObject;
			_effectExtraCurveLeft.transform.parent =extraEffectTrans;
			_effectExtraCurveLeft.transform.localPosition =Vector3.zero;
			_effectExtraCurveLeft.transform.localRotation =Quaternion.identity;
			_effectExtraCurveLeft.transform.localScale = Vector3.one;
			_effectExtraCurveLeft.SetActive(false);

			Object objEffectCurveRight=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_GSC_PS_piaoyiR");
			_effectExtraCurveRight=Instantiate(objEffectCurveRight) as GameObject;
			_effectExtraCurveRight.transform.parent =extraEffectTrans;
			_effectExtraCurveRight.transform.localPosition =Vector3.zero;
			_effectExtraCurveRight.transform.localRotation =Quaternion.identity;
			_effectExtraCurveRight.transform.localScale = Vector3.one;
			_effectExtraCurveRight.SetActive(false);
		}

		if(_playerController.isPlayer)
		{
			Object objHeadMark=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_biaoji");
			_effectHeadMark=Instantiate(objHeadMark) as GameObject;
			_effectHeadMark.transform.parent =this.transform;
			// Raised by the rabbit's headYAdjust so it sits above the head.
			_effectHeadMark.transform.localPosition =Vector3.zero+Vector3.up*_playerController.racePlayerInfo.rabbitBase.headYAdjust;
			_effectHeadMark.transform.localRotation =Quaternion.identity;
			_effectHeadMark.transform.localScale = Vector3.one;
			_effectHeadMark.SetActive(true);
		}

		// At Low particle quality, every rmbEffectTrans object is hidden from the start.
		if(GameManager.graphicSetting.particleLevel==GraphicSetting.SettingLevel.Low)
		{
			for(int i=0;i<rmbEffectTrans.Length;i++)
			{
				rmbEffectTrans[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Called with the new state; it shows the matching effect, then updates the extra props
	/// through PlayerExtraTrans. It only starts effects: drift, slow run and sprint stay on until
	/// their Do method gets Stop.
	/// </summary>
	public  void PlayStateEffect(PlayerState state){
		if(airSlideEffectTrans!=null)
		{
			// Hiding it first means the air slide effect shows only while the state is AirSliding,
			// whose branch below re-enables it.
			airSlideEffectTrans.gameObject.SetActive(false);
		}
		// For big Mario, the run effect is re-evaluated on every state change: DoEffectMarioRun
		// plays it in running states and stops it otherwise.
		if(_playerController.racePlayerInfo.isBigMario){
			DoEffectMarioRun(EffectOpType.Play);
		}
		if(state == PlayerState.Jumping1st)
		{
			// Moved back to 0.2 units ahead of the current position before the replay, since the
			// object has no parent.
			_effectJump.transform.position = this.transform.position+transform.forward*0.2f;
			_effectJump.SetActive(true);
			_effectJump.SendMessage("PlayEffect");
		}
		else if(state == PlayerState.Jumping2nd)
		{
			_effectJump2nd.transform.position = this.transform.position+transform.forward*0.2f;
			_effectJump2nd.SetActive(true);
			_effectJump2nd.SendMessage("PlayEffect");
		}
		else if(state == PlayerState.CurveLeft0 || state == PlayerState.CurveRight0)
		{
			DoEffectDrift(EffectOpType.Play);
		}
		else if(state == PlayerState.BuffSlowRun)
		{
			DoEffectSlowRun(EffectOpType.Play);
		}
		else if(state == PlayerState.AirSlideDash)
		{
			// AirSlideDash and BuffDash share the sprint effect, and DoEffectSprint does not
			// restart it if it is already active.
			DoEffectSprint(EffectOpType.Play);
		}
		else if(state == PlayerState.BuffDash)
		{
			DoEffectSprint(EffectOpType.Play);
		}
		else if(state == PlayerState.FinishRaceWin)
		{
			// Only avatar types 1009, 1207 and 1307 have win effects here; any other type shows
			// nothing.
			int avatarType=_playerController.racePlayerInfo.rabbitAvatar.avatType;
			if(avatarType == 1009)
			{
				rmbEffectTrans[0].gameObject.SetActive(true);
				rmbEffectTrans[0].SendMessage("ShowEffectPartDelay", 1.0f);
				rmbEffectTrans[0].SendMessage("PlayEffectDelay", 1.16f);
			}
			else if(avatarType == 1207)
			{
				rmbEffectTrans[0].gameObject.SetActive(true);
				rmbEffectTrans[0].SendMessage("PlayEffect");
				rmbEffectTrans[1].gameObject.SetActive(true);
				rmbEffectTrans[1].SendMessage("PlayEffect");
			}
			else if(avatarType == 1307)
			{
				rmbEffectTrans[0].gameObject.SetActive(true);
				rmbEffectTrans[0].SendMessage("ShowEffectPart");
				rmbEffectTrans[0].SendMessage("PlayEffect");
				rmbEffectTrans[1].gameObject.SetActive(true);
				rmbEffectTrans[1].SendMessage("PlayEffectDelay", 0.8f);
			}
		}
		else if(state == PlayerState.AirSliding)
		{
			if(airSlideEffectTrans!=null)
			{
				airSlideEffectTrans.gameObject.SetActive(true);
				airSlideEffectTrans.SendMessage("PlayEffect");
			}
		}

		// Runs for every state, including those without a branch above, so the props are hidden
		// again when leaving their states.
		PlayerExtraTrans(state);
	}

	/// <summary>
	/// Shows the umbrella and bag only in their states and keeps the bag's effects in step with the
	/// state. An effect is played only when it turns on, so repeated calls in the same state do not
	/// restart it.
	/// </summary>
	void PlayerExtraTrans(PlayerState state)
	{
		if(extraUmbrella!=null)
		{
			if(state == PlayerState.AirSliding || state == PlayerState.Fly)
			{
				extraUmbrella.gameObject.SetActive(true);	
			}
			else
			{
				extraUmbrella.gameObject.SetActive(false);	
			}
		}

		if(extraBag!=null)
		{
			if(state == PlayerState.AirSliding || state == PlayerState.CurveLeft0 || state == PlayerState.CurveRight0)
			{
				extraBag.gameObject.SetActive(true);	
			}
			else
			{
				extraBag.gameObject.SetActive(false);	
			}

			if(state == PlayerState.AirSliding)
			{
				if(_effectExtraAirSlide.activeSelf==false)
				{
					_effectExtraAirSlide.SetActive(true);
					_effectExtraAirSlide.SendMessage("PlayEffect");
				}
				_effectExtraNitro.SetActive(false);
				_effectExtraCurveLeft.SetActive(false);
				_effectExtraCurveRight.SetActive(false);
			}
			else if(state == PlayerState.CurveLeft0)
			{
				if(_effectExtraCurveLeft.activeSelf==false)
				{
					_effectExtraCurveLeft.SetActive(true);
					_effectExtraCurveLeft.SendMessage("PlayEffect");
				}
				_effectExtraAirSlide.SetActive(false);
				_effectExtraNitro.SetActive(false);
				_effectExtraCurveRight.SetActive(false);
			}
			else if(state == PlayerState.CurveRight0)
			{
				if(_effectExtraCurveRight.activeSelf==false)
				{
					_effectExtraCurveRight.SetActive(true);
					_effectExtraCurveRight.SendMessage("PlayEffect");
				}
				_effectExtraAirSlide.SetActive(false);
				_effectExtraNitro.SetActive(false);
				_effectExtraCurveLeft.SetActive(false);
			}
			else
			{
				_effectExtraAirSlide.SetActive(false);
				_effectExtraNitro.SetActive(false);
				_effectExtraCurveLeft.SetActive(false);
				_effectExtraCurveRight.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Play restarts the effect only when it is inactive, so two dash states in a row keep a single
	/// running effect; Stop only deactivates it.
	/// </summary>
	public void DoEffectSprint(EffectOpType opType){
		switch(opType){
			case EffectOpType.Play:
			if(_effectSprint.gameObject.activeSelf==false)
			{
				_effectSprint.gameObject.SetActive(true);
				_effectSprint.SendMessage("PlayEffect");
			}
		break;
			case EffectOpType.Stop:
			if(_effectSprint.gameObject.activeSelf == true)
			{
				_effectSprint.gameObject.SetActive(false);
			}
		break;
		}
	}
	
	/// <summary>
	/// No guard: each Play restarts the drift effect even when it is already showing.
	/// </summary>
	public void DoEffectDrift(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			_effectDrift.SetActive(true);
			_effectDrift.SendMessage("PlayEffect");
			break;
		case EffectOpType.Stop:
			_effectDrift.SetActive(false);
			break;
		}
	}
	
	/// <summary>
	/// Only toggles visibility; no message is sent.
	/// </summary>
	public  void DoEffectSlowRun(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			_effectSlowRun.SetActive(true);
			break;
		case EffectOpType.Stop:
			_effectSlowRun.SetActive(false);
			break;
		}
	}
	
	/// <summary>
	/// Both nitro objects may be null, so each is checked. The controller's own nitro tail is shown
	/// or hidden in every case, and the same operation is always passed on to the horizontal speed
	/// lines.
	/// </summary>
	public void DoEffectNitro(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			if(_effectNitroHead!=null) {
				_effectNitroHead.SetActive(true);
			}
			if(_effectNitroTail!= null) {
				_effectNitroTail.SetActive(true);
				_effectNitroTail.SendMessage("PlayEffect");
			}
			_playerController.ShowNitroTail();
			break;
		case EffectOpType.Stop:
			if(_effectNitroHead!=null){
				_effectNitroHead.SetActive(false);
			}
			if(_effectNitroTail != null) {
				_effectNitroTail.SetActive(false);
			}
			_playerController.HideNitroTail();
			break;
		}
		DoEffectSpeedLineH(opType);
	}

	/// <summary>
	/// Play is ignored for racers other than the local player, while Stop always hides the effect
	/// regardless of isPlayer.
	/// </summary>
	public void DoEffectSpeedLineH(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			if(_playerController.isPlayer)
			{
				_effectSpeedLineH.SetActive(true);
				_effectSpeedLineH.SendMessage("PlayEffect");
			}
			break;
		case EffectOpType.Stop:
			_effectSpeedLineH.SetActive(false);
			break;
		}
	}
	
	/// <summary>
	/// Same isPlayer rule as the horizontal speed lines.
	/// </summary>
	public void DoEffectSpeedLineV(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			if(_playerController.isPlayer)
			{
				_effectSpeedLineV.SetActive(true);
				_effectSpeedLineV.SendMessage("PlayEffect");
			}
			break;
		case EffectOpType.Stop:
			_effectSpeedLineV.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Places the hit effect at the contact height. The world point pos is converted into the
	/// player's local space and its y is clamped between 0 and height minus 0.02: with height 1.5,
	/// a local y of 2.0 gives 1.48, 0.7 stays 0.7, and -0.3 gives 0. X and z keep the effect's
	/// current local values, which InitEffect set to zero.
	/// </summary>
	public void DoEffectMarioHit(Vector3 pos, float height){
		Vector3 localPos=this.transform.InverseTransformPoint(pos);
		Vector3 hitPos=_effectMarioHit.transform.localPosition;
		if(localPos.y<0f){
			hitPos.y=0f;
		}
		else{
			hitPos.y=Mathf.Min(localPos.y,height-0.02f);
		}
		_effectMarioHit.transform.localPosition=hitPos;
		_effectMarioHit.SetActive(true);
		_effectMarioHit.SendMessage("PlayEffect");
	}
	
	/// <summary>
	/// Toggles the land effect built in InitEffect; Play replays it each time.
	/// </summary>
	public void DoEffectMarioLand(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			_effectMarioLand.SetActive(true);
			_effectMarioLand.SendMessage("PlayEffect");
			break;
		case EffectOpType.Stop:
			_effectMarioLand.SetActive(false);
			break;
		}
	}
	
	public void DoEffectFinishLineHit(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			_effectFinishLineHit.SetActive(true);
			_effectFinishLineHit.SendMessage("PlayEffect");
			break;
		case EffectOpType.Stop:
			_effectFinishLineHit.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Works on the head mark that InitEffect creates only for the local player.
	/// </summary>
	public void DoEffectHeadMark(EffectOpType opType)
	{
		switch(opType){
		case EffectOpType.Play:
			_effectHeadMark.SetActive(true);
			break;
		case EffectOpType.Stop:
			_effectHeadMark.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Play shows the effect only while IsRunningState is true. Otherwise, and on Stop, an active
	/// effect receives StopEffect but the object itself stays active.
	/// </summary>
	public void DoEffectMarioRun(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			if(_playerController.IsRunningState()){
				_effectMarioRun.SetActive(true);
				_effectMarioRun.SendMessage("PlayEffect");
			}
			else if(_effectMarioRun.activeSelf){
				_effectMarioRun.SendMessage("StopEffect");
			}
			break;
		case EffectOpType.Stop:
			if(_effectMarioRun.activeSelf){
				_effectMarioRun.SendMessage("StopEffect");
			}
			break;
		}
	}

	/// <summary>
	/// Does nothing without effectFireParent. The first call instantiates the effect under it and
	/// plays it; later calls reactivate and replay it.
	/// </summary>
	public void DoEffectFireCircle()
	{
		if(effectFireParent==null){
			return;
		}

		if(_effectFireCircle==null)
		{
			Object obj=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_obj_firecircle_hit");
			_effectFireCircle=Instantiate(obj) as GameObject;
			_effectFireCircle.transform.parent =effectFireParent.transform;
			_effectFireCircle.transform.localPosition =Vector3.zero;
			_effectFireCircle.transform.localRotation =Quaternion.identity;
			_effectFireCircle.transform.localScale = Vector3.one;
			_effectFireCircle.SendMessage("PlayEffect");
		}
		else
		{
			_effectFireCircle.SetActive(true);
			_effectFireCircle.SendMessage("PlayEffect");
		}
	}

	/// <summary>
	/// Only toggles the object that InitEffect created and prewarmed.
	/// </summary>
	public  void DoEffectScoreTimes(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
				_effectScoreTimes.SetActive(true);
			break;
		case EffectOpType.Stop:
			_effectScoreTimes.SetActive(false);
			break;
		}
	}
	
	/// <summary>
	/// The first Play instantiates the effect, which is active as the prefab is, and sends no
	/// message; later Plays only reactivate it. Stop checks for null, so a Stop before any Play
	/// does nothing.
	/// </summary>
	public  void DoEffectGoldTimes(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			if(_effectGoldTimes==null)
			{
				Object objEffectGoldTimes=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_prop_double_score",true);
				_effectGoldTimes=Instantiate(objEffectGoldTimes) as GameObject;
				_effectGoldTimes.transform.parent =this.transform;
				_effectGoldTimes.transform.localPosition =Vector3.zero;
				_effectGoldTimes.transform.localRotation =Quaternion.identity;
				_effectGoldTimes.transform.localScale = Vector3.one;
			}
			else
			{
				_effectGoldTimes.SetActive(true);
			}
			break;
		case EffectOpType.Stop:
			if(_effectGoldTimes!=null){
				_effectGoldTimes.SetActive(false);
			}
			break;
		}
	}
	
	/// <summary>
	/// Same lazy pattern as above. Reactivating the shield also sends StopBlink, so a blink started
	/// by DoEffectShieldBlink does not carry over to the next shield.
	/// </summary>
	public  void DoEffectShield(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			if(_effectShield==null)
			{
				Object objEffectShield=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_prop_shield");
				_effectShield=Instantiate(objEffectShield) as GameObject;
				_effectShield.transform.parent =this.transform;
				_effectShield.transform.localPosition =Vector3.zero;
				_effectShield.transform.localRotation =Quaternion.identity;
				_effectShield.transform.localScale = Vector3.one;
			}
			else
			{
				_effectShield.SetActive(true);
				_effectShield.SendMessage("StopBlink");
			}
			break;
		case EffectOpType.Stop:
			if(_effectShield!=null){
				_effectShield.SetActive(false);
			}
			break;
		}
	}
	
	/// <summary>
	/// Does nothing until a shield has been created by DoEffectShield.
	/// </summary>
	public  void DoEffectShieldBlink(){
		if(_effectShield!=null){
			_effectShield.SendMessage("StartBlink");
		}
	}
	
	/// <summary>
	/// One-shot effect: created and played on the first call, then reactivated and replayed on each
	/// later call.
	/// </summary>
	public  void DoEffectShieldEnd(){
		if(_effectShieldEnd==null)
		{
			Object objEffectShieldEnd=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_prop_shield_end");
			_effectShieldEnd=Instantiate(objEffectShieldEnd) as GameObject;
			_effectShieldEnd.transform.parent =this.transform;
			_effectShieldEnd.transform.localPosition =Vector3.zero;
			_effectShieldEnd.transform.localRotation =Quaternion.identity;
			_effectShieldEnd.transform.localScale = Vector3.one;
			_effectShieldEnd.SendMessage("PlayEffect");
		}
		else
		{
			_effectShieldEnd.SetActive(true);
			_effectShieldEnd.SendMessage("PlayEffect");
		}
	}

	/// <summary>
	/// Lazy pattern: the first Play instantiates without a message, later Plays reactivate, and
	/// Stop checks for null.
	/// </summary>
	public void DoEffectJumpBuff(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			if(_effectJumpBuff==null){
				Object obj=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_prop_springshoe");
				_effectJumpBuff=Instantiate(obj) as GameObject;
				_effectJumpBuff.transform.parent =this.transform;
				_effectJumpBuff.transform.localPosition =Vector3.zero;
				_effectJumpBuff.transform.localRotation =Quaternion.identity;
				_effectJumpBuff.transform.localScale = Vector3.one;
			}
			else{
				_effectJumpBuff.SetActive(true);
			}
			break;
		case EffectOpType.Stop:
			if(_effectJumpBuff!=null){
				_effectJumpBuff.SetActive(false);
			}
			break;
		}
	}

	/// <summary>
	/// Stop sends StopEffect before hiding, and only when the magnet exists and is active.
	/// </summary>
	public void DoEffectMagnet(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			if(_effectMagnet==null){
				Object obj=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_prop_magnet");
				_effectMagnet=Instantiate(obj) as GameObject;
				_effectMagnet.transform.parent =this.transform;
				_effectMagnet.transform.localPosition =Vector3.zero;
				_effectMagnet.transform.localRotation =Quaternion.identity;
				_effectMagnet.transform.localScale = Vector3.one;
				_effectMagnet.SendMessage("PlayEffect");
			}
			else{
				_effectMagnet.SetActive(true);
				_effectMagnet.SendMessage("PlayEffect");
			}
			break;
		case EffectOpType.Stop:
				if(_effectMagnet!=null && _effectMagnet.activeSelf)
				{
					_effectMagnet.SendMessage("StopEffect");
					_effectMagnet.SetActive(false);
				}
			break;
		}
	}

	/// <summary>
	/// Lazy pattern: created on the first Play, reactivated afterwards; Stop checks for null.
	/// </summary>
	public  void DoEffectShieldSkill(EffectOpType opType){
		switch(opType){
		case EffectOpType.Play:
			if(_effectShieldSkill==null)
			{
				Object obj=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_LT_jineng1");
				_effectShieldSkill=Instantiate(obj) as GameObject;
				_effectShieldSkill.transform.parent =this.transform;
				_effectShieldSkill.transform.localPosition =Vector3.zero;
				_effectShieldSkill.transform.localRotation =Quaternion.identity;
				_effectShieldSkill.transform.localScale = Vector3.one;
			}
			else
			{
				_effectShieldSkill.SetActive(true);
			}
			break;
		case EffectOpType.Stop:
			if(_effectShieldSkill!=null){
				_effectShieldSkill.SetActive(false);
			}
			break;
		}
	}
	
	/// <summary>
	/// One-shot like DoEffectShieldEnd: created and played once, then reactivated and replayed.
	/// </summary>
	public void DoEffectShieldSkillEnd(){
		if(_effectShieldSkillEnd==null)
		{
			Object obj=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_LT_jineng1XS");
			_effectShieldSkillEnd=Instantiate(obj) as GameObject;
			_effectShieldSkillEnd.transform.parent =this.transform;
			_effectShieldSkillEnd.transform.localPosition =Vector3.zero;
			_effectShieldSkillEnd.transform.localRotation =Quaternion.identity;
			_effectShieldSkillEnd.transform.localScale = Vector3.one;
			_effectShieldSkillEnd.SendMessage("PlayEffect");
		}
		else
		{
			_effectShieldSkillEnd.SetActive(true);
			_effectShieldSkillEnd.SendMessage("PlayEffect");
		}
	}
	
	/// <summary>
	/// One-shot like the other end effects; localRotation is not reset, so the effect keeps the
	/// world rotation it was instantiated with.
	/// </summary>
	public  void DoEffectShieldSkill2(){
		if(_effectShieldSkill2==null){
			Object obj=SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect","Effect_LT_jineng2");
			_effectShieldSkill2=Instantiate(obj) as GameObject;
			_effectShieldSkill2.transform.parent =this.transform;
			_effectShieldSkill2.transform.localPosition =Vector3.zero;
			_effectShieldSkill2.transform.localScale = Vector3.one;
			_effectShieldSkill2.SendMessage("PlayEffect");
		}
		else{
			_effectShieldSkill2.SetActive(true);
			_effectShieldSkill2.SendMessage("PlayEffect");
		}
	}

	public  void DoEffectUFO(PlayerBuffController playerBuffController){
	}

	public void DoEffectUFOResult(int boxId, int itemId){
	}

	/// <summary>
	/// Reuses the object from InitEffect, so InitEffect must have run first.
	/// </summary>
	public void DoEffectTeleport(){
		_effectTeleport.gameObject.SetActive(true);
		_effectTeleport.SendMessage("PlayEffect");
	}

	/// <summary>
	/// Sends PlayEffectDelay with 0.1; does nothing when no landing prefab was found at init.
	/// </summary>
	public void DoEffectLanding(){
		if(_effectLanding!=null){
			_effectLanding.gameObject.SetActive(true);
			_effectLanding.SendMessage("PlayEffectDelay",0.1f);
		}
	}

	/// <summary>
	/// Only shows the object, which exists only after InitEffect took the rabbitId 15 and
	/// isShowLevel path.
	/// </summary>
	public void DoEffectBossAttack(){
		_effectBossAttack.SetActive(true);
	}

	/// <summary>
	/// Reuses the object from InitEffect and replays it on each call.
	/// </summary>
	public void DoEffectWall(){
		_effectWall.SetActive(true);
		_effectWall.SendMessage("PlayEffect");
	}
}
