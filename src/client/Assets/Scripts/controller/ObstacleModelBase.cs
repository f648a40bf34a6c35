/*
 * Base behaviour for race obstacles and pickups. It holds an obstacle's config record, its trigger
 * flags and its trigger-zone transforms, and it moves the object with DOTween tweens or a
 * per-frame orbit. InitModel resets a reused instance, and subclasses supply the abstract show,
 * hide and activate hooks. ResetTransform and RotateAround rely on the world pose stored by
 * SetOldTransformInfo, so that method needs to run once the object is placed. On contact,
 * LaunchBuffEffect passes the config's buff ids to the player's PlayerBuffController,
 * FinishTrigger hands the instance to ObstacleManager, and the mario fields drive a knock-away
 * flight that subclasses advance each frame.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 障碍实例基类.
/// </summary>
public abstract class ObstacleModelBase : MonoBehaviour {
	[HideInInspector]
	public bool isChildGo = false;
	/// <summary>
	/// 实例Id.
	/// </summary>
	public int obstacleId;
	
	/// <summary>
	/// 实例类型.
	/// </summary>
	public int obstacleType;
	
	/// <summary>
	/// 实例数据.
	/// </summary>
	public DataObstaclePrefab obPrefabData;
	
	/// <summary>
	/// 障碍物逻辑信息.
	/// </summary>
	public bool LogModelInfo = false;
	
	
	/// <summary>
	/// 完美触发器.
	/// </summary>
	public bool perfectIsOn = false;
	
	
	/// <summary>
	/// 不错触发器.
	/// </summary>
	public bool goodIsOn = false;
	
	/// <summary>
	/// 完美触发器.
	/// </summary>
	public Transform perfectTrigger;
	
	/// <summary>
	/// 不错触发器.
	/// </summary>
	public Transform goodTrigger;
	
	
	/// <summary>
	/// 灵魂特效.
	/// </summary>
	public GameObject soulEffectExtGo;
	
	/// <summary>
	/// 灵魂消失特效.
	/// </summary>
	public EffectLife soulEffectDisappearGo;
	
	/// <summary>
	/// 已经触发.
	/// </summary>
	public bool isTriggerred = false;
	
	/// <summary>
	///  锚点分段Index.
	/// </summary>
	public int keyWpIndex;
	
	/// <summary>
	/// 攻击特效
	/// </summary>
	public EffectLife attackEffect;
	
	/// <summary>
	/// 产生它Player
	/// </summary>
	public string genPlayerId = null;
	
	/// <summary>
	/// 产生时间.
	/// </summary>
	public float genTime;
	
	/// <summary>
	/// float.MaxValue means no reactivation is pending. UnActiveSelf sets this to an absolute
	/// Time.time deadline, and ActiveSelf and InitModel restore the sentinel.
	/// </summary>
	[HideInInspector]
	public float refreshTime = float.MaxValue;

	/// <summary>
	/// 产生Id
	/// </summary>
	private string generateId;
	
	/// <summary>
	/// 延迟显示.
	/// </summary>
	protected float bornDelay = 0f;
	
	/// <summary>
	/// 自身显示状态.
	/// </summary>
	protected bool isShow = false;
	
	/// <summary>
	/// Track id of the player whose magnet pulls this object; 0 means no pull. FinishTrigger,
	/// ActiveSelf and InitModel clear it.
	/// </summary>
	protected int magnetTrackId;
	
 	/// <summary>
	/// 马里奥模式下碰撞.
	/// </summary>
	[HideInInspector]
	public bool isMarioHit = false;
	
	/// <summary>
	/// 马里奥特效 时间.
	/// </summary>
	private Vector3 marioDirection;
	private float marioStartTime;
	private float marioSpeed;
	/// <summary>
	/// marioTime adds up deltaTime from the start of the hit, and the hit ends once it reaches
	/// marioDuration. marioSpeed loses 2 units per second during the flight.
	/// </summary>
	private float marioTime;
	private float marioDuration;
	

	/// <summary>
	/// World-space pose saved by SetOldTransformInfo, which ResetTransform restores. oldPos is also
	/// the pivot of the orbit. The local pair below is taken in Awake and restored by InitModel.
	/// </summary>
	private Vector3 oldScale;
	private Vector3 oldPos;
	private Vector3 oldRotation;
	private Vector3 oldLocalPos;
	private Quaternion oldLocalRotation;
	/// <summary>
	/// 运动方式.
	/// </summary>
	private bool isMovement = false;
	/// <summary>
	/// isMovement and isMovementReverse block repeat calls to DoMovement and DoMovementReverse.
	/// Each completion callback clears the opposite flag.
	/// </summary>
	private bool isMovementReverse = false;
	private bool isRotateAround = false;
	/// <summary>
	/// Orbit axis and sign chosen by DoCycleMovement. cwValue is +1 or -1 and multiplies the angle
	/// step in RotateAround.
	/// </summary>
	private Vector3 rotateAroundDir;
	private int cwValue;
	
	/// <summary>
	/// Buff ids from the latest LaunchBuffEffect call, kept so that ExitBuffEffect can end the same
	/// buffs.
	/// </summary>
	protected int[]  buffs;

	void Awake()
	{
		// Fallback id for an instance that is never passed through InitModel, which overwrites it.
		// The int overload of Random.Range excludes the upper bound, so the value lies between 1
		// and 99999.
		generateId = Random.Range(1, 100000).ToString();
		// Captured before any tween moves the object, so InitModel can put a reused instance back
		// at its prefab-local pose.
		oldLocalPos = transform.localPosition;
		oldLocalRotation = transform.localRotation;
	}
	
	void Start() 
	{
		// 低画质清除特效
		if(GameManager.graphicSetting.particleLevel == GraphicSetting.SettingLevel.Low
			&& soulEffectExtGo != null)
		{
			soulEffectExtGo.SetActive(false);
		}
	}
	
	protected void Update() 
	{
		// The orbit is not a tween, so it has to be stepped here. Subclasses that declare their
		// own Update call base.Update to keep it running.
		if(this.isRotateAround)
		{
			RotateAround();
		}
	}
	
	/// <summary>
	/// 初始实例对象.
	/// </summary>
	public void InitModel(DataObstaclePrefab dataObstacle, string generateId, DataObstacleTemplate dt)
	{
		this.generateId = generateId;
		
		this.obstacleId = dataObstacle.obstacleId;
		this.obstacleType = dataObstacle.obstacleType;
		
		// 障碍物数据实体.
		this.obPrefabData = dataObstacle;
		
		// 表示没有触发.
		this.isTriggerred = false;
		// Reused instances keep field values from their previous life, so these per-life flags are
		// cleared before the object is set up again.
		this.refreshTime = float.MaxValue;
		bornDelay = 0f;
		isShow = false;
		magnetTrackId = 0;
		isMarioHit = false;
		isMovement = false;
		isMovementReverse = false;
		isRotateAround = false;
		
		// 重置运动
		transform.DOKill();
		transform.localPosition = oldLocalPos;
		transform.localRotation = oldLocalRotation;
		
		// 初始Obstacle
		this.InitObstacle();
		
		// Without a template, keyWpIndex and the trigger settings keep the values the instance
		// already had.
		if(dt == null)
		{
			return;
		}
		
		keyWpIndex = dt.keyWpIndex;
		
		perfectIsOn = dt.perfectTriggerActive;
		// A trigger turned off here is switched on again only by a subclass ShowObstacle that
		// checks the matching flag.
		if(!dt.perfectTriggerActive)
		{
			perfectTrigger.gameObject.SetActive(false);
		}
		
		goodIsOn = dt.goodTriggerActive;
		if(!dt.goodTriggerActive)
		{
			goodTrigger.gameObject.SetActive(false);
		}
		
		// float.MaxValue in the template means keep the prefab value. Any other value replaces
		// only the y component. For example, goodTriggerY 1.5 turns a local position of (0, 0.8,
		// 2) into (0, 1.5, 2).
		if(dt.goodTriggerY != float.MaxValue)
		{
			Vector3 tmp = goodTrigger.transform.localPosition;
			tmp.y = dt.goodTriggerY;
			goodTrigger.transform.localPosition = tmp;
		}
		if(dt.goodTriggerScaleY != float.MaxValue)
		{
			Vector3 tmp = goodTrigger.transform.localScale;
			tmp.y = dt.goodTriggerScaleY;
			goodTrigger.transform.localScale = tmp;
		}
	}
	
	/// <summary>
	/// 保持当前相对coverwp的相对坐标，以免移动时应用坐标改变
	/// </summary>
	public void SetOldTransformInfo()
	{
		// The values are world-space, so ResetTransform snaps the object back to where it stood
		// when this was called, and RotateAround orbits around oldPos.
		oldPos = transform.position;
		oldRotation = transform.rotation.eulerAngles;
		oldScale = transform.localScale;
	}
	
	public string GetGenerateId()
	{
		return generateId;
	}
	
	/// <summary>
	/// 启动无敌模式
	/// racer
	/// </summary>
	public void LaunchGod(string playerId)
	{
		// Builds the buff whose id is BUFF_ID_GOD on this player's buff controller. SpineModel
		// calls this after a hit that applied buffs.
		PlayerBuffController playerBuffController = RaceScene.getInstance().GetPlayerBuffController(playerId);
		playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_GOD);
	}
	 /// <summary>
  /// 启动道具效果.
  /// racer
  /// </summary>
  public bool LaunchBuffEffect(string playerId, bool isCheckShield, bool onlyHp = false)
  {
      PlayerBuffController playerBuffController = RaceScene.getInstance ().GetPlayerBuffController (playerId);
  		// A consumed shield absorbs the whole contact: the method returns false and builds none of
  		// this obstacle's buffs. When isCheckShield is false, the shield is never consulted.
  		if (isCheckShield && playerBuffController.ConsumeShield()) {
  			return false;
  		}
  		
  		// 无数据生成数据
  		if(obPrefabData == null)
  		{
  			// Looks the config up by type and id when the instance was never given data.
  			obPrefabData = SingletonBase<ConfigDataModel>.getInstance().GetObstacleEle(obstacleType, obstacleId);
  		}
		
  		// 产生Buff.
  		buffs = obPrefabData.buffList.ToArray();
  		for(int i=0; i<buffs.Length; i++)
  		{
			playerBuffController.ConstructBuffTaskNode(buffs[i], obPrefabData, this.gameObject, onlyHp);
  		}
  		return true;
  }
	
	/// <summary>
	/// 解除障碍效果.
	/// racer
	/// </summary>
	protected void ExitBuffEffect(string playerId)
	{
		PlayerBuffController playerBuffController = RaceScene.getInstance().GetPlayerBuffController(playerId);
		// Does nothing before the first LaunchBuffEffect call.
		if(buffs != null)
  		{
	  		for(int i=0; i<buffs.Length; i++)
  			{
				playerBuffController.ForceEndBuff(buffs[i], this.gameObject);
  			}
  		}
	}
	
	/// <summary>
  /// 获取Hero坐标相对障碍物  的高度类型
  /// </summary>
  /// <returns>The solid contact point type.</returns>
  /// <param name="loc">Local point.</param>
  public HurdleHeightType GetSolidContactPointType(Vector3 loc)
  {
  	// Returns BlockPart for every point; loc is not read.
  	return HurdleHeightType.BlockPart;
  } 
  
  public void DisposeObstacleAlterAction(HurdleCrossAction action) {
  }
  
  /// <summary>
  /// 隐藏自身.
  /// </summary>
  /// <param name="delayTime">Delay time.</param>
  public void HideSelf(float delayTime)
  {
  	// A delay of zero or less leaves everything as it is, so HideSelf(0) hides nothing.
  	if(delayTime <= 0) return;
  	
  	// hide SpawnedChildClone GameObject(s) as well
  	for (int i = 0; i < transform.childCount; ++i) {
        // Only direct children are deactivated; the object itself stays active. The delay is
        // stored in bornDelay.
        transform.GetChild(i).gameObject.SetActive(false);
  	}
  	
  	this.isShow = false;
  	this.bornDelay = delayTime;
  }
  
  /// <summary>
  /// 显示自身.
  /// </summary>
  public void ShowSelf()
  {
  	// isShow makes repeated calls do nothing. Only HideSelf with a positive delay clears it.
  	if(this.isShow) return;
  	// show SpawnedChildClone GameObject(s) as well
  	for (int i = 0; i < transform.childCount; ++i) {
  		transform.GetChild(i).gameObject.SetActive(true);
  	}
  	
  	this.isShow = true;
  }
	
  public void FinishTrigger()
  {
  	// Non-destructive finish with no shrink animation.
  	FinishTrigger(false, 0);
  }
  
  public void FinishTrigger(bool isDestory, float animTime, bool isTriggerObs = false, bool isParent = false)
  {
  	// 永久的障碍不被隐藏，如果被隐藏了对象再次被激活的话，会导致障碍永久消失
  	if((obPrefabData != null && obPrefabData.canDestory == 1) || isMarioHit)
  	{
  		// isMarioHit is cleared so that a reused instance does not start out in the knocked-away
  		// state.
  		this.isTriggerred = true;
  		magnetTrackId = 0;
  		isMarioHit = false;
  		
  		// The shrink tween runs alongside the manager's removal, which receives the same animTime.
  		if(animTime > 0)
  			transform.DOScale(Vector3.zero, animTime);
  		
  		// ObstacleManager decides whether the object is really destroyed. If it reports false for
  		// a trigger obstacle, the trigger registration is removed, using the parent transform when
  		// isParent is set.
  		bool isDestory_rst = SingletonBase<ObstacleManager>.getInstance().DestoryObstacle(this, isDestory, animTime, isTriggerObs);
  		
  		if(!isDestory_rst && isTriggerObs){//revert set--- trigger task
  			if(isParent)
  				SingletonBase<WpTriggerController>.getInstance().removeTriggerObs(transform.parent);
  			else  
  				SingletonBase<WpTriggerController>.getInstance().removeTriggerObs(transform);
  		}
  	}
  }
  
  /// <summary>
  /// 对象不激活，但对象还存在，过一段时间还可以重新激活
  /// </summary>
  public void UnActiveSelf(float delayTime)
  {
  	// 设置刷新时间
  	refreshTime = Time.time + obPrefabData.refreshTime + delayTime;
  	
  	// The refresh deadline counts from the time of the call and includes delayTime. For example,
  	// with refreshTime 10 and delayTime 2 at Time.time 100, the deadline becomes 112, and the
  	// object goes inactive at 102.
  	StartCoroutine(DoUnActiveSelf(delayTime));
  }
  
  private IEnumerator DoUnActiveSelf(float delayTime)
  {
  	// 位置移动后到了停留点停留了一段时间后，再开始倒时
  	if(delayTime > 0)
  		yield return new WaitForSeconds(delayTime);
  	
  	// 对象不激活但对象不销毁
  	gameObject.SetActive(false);
  }
  
  /// <summary>
  /// 在新的生命周期激活
  /// </summary>
  public void ActiveSelf()
  {
  	// Restores the world pose saved by SetOldTransformInfo and clears the per-life state. Looping
  	// movement restarts here; one-shot movement waits for the subclass proximity check.
  	this.isTriggerred = false;
  	isMarioHit = false;
  	transform.DOKill();
  	ResetTransform();
  	refreshTime = float.MaxValue;
  	magnetTrackId = 0;
  	this.isMovement = false;
  	this.isRotateAround = false;
  	
  	if(obPrefabData.moveLoop == 1)
  		DoMovement();
  	
  	ActiveObstacle();
  }
  
  /// <summary>
  /// A trackId of 0 turns the magnet pull off.
  /// </summary>
  public void SetMegnetTrackId(int trackId)
  {
  	this.magnetTrackId = trackId;
  }
  
  private void ResetTransform()
  {
  	// Restores world position and rotation, unlike InitModel, which restores the local pose taken
  	// in Awake.
  	this.transform.localScale = this.oldScale;
  	this.transform.position = this.oldPos;
  	this.transform.rotation = Quaternion.Euler(this.oldRotation);
  }
  
  /// <summary>
  /// Returns false and changes nothing while isMovement is set. Otherwise it resets to the saved
  /// pose and starts the motion: moveType 1 is a straight tween and 2 is an orbit. Any other
  /// moveType starts nothing but still sets isMovement, which only MovementReverseCallback clears.
  /// </summary>
  public bool DoMovement()
  {
  	if(isMovement)
  		return false;
  	
  	transform.DOKill();
  	ResetTransform();
  	
  	// 运动类型
  	if(obPrefabData.moveType == 1)
  	{
  		DoLineMovement();
  	}else if(obPrefabData.moveType == 2)
  	{
  		DoCycleMovement();
  	}
  	
  	isMovement = true;
  	return true;
  }
  
  private void DoLineMovement()
  {
  	Vector3 dir = GetLineMoveDirection();
  	// For example, moveDist 4 and moveSpeed 2 give a 2 second tween to a point 4 units along the
  	// chosen axis.
  	Vector3 targetPos = transform.position + dir * obPrefabData.moveDist;
  	float time = obPrefabData.moveDist/obPrefabData.moveSpeed;
  	// A looping move yoyos forever and never calls MovementCallback. A single move reports its end
  	// through that callback.
  	if(obPrefabData.moveLoop == 1)
  	{
  		// 无限循环
  		transform.DOMove(targetPos, time).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
  	}else
  	{
  		// 到目的地停止
  		transform.DOMove(targetPos, time).SetEase(Ease.InOutQuad).OnComplete(MovementCallback);
  	}
  }
  
  /// <summary>
  /// DoMovement has just reset the object to oldPos. Offsetting it by moveDist makes that distance
  /// the orbit radius around oldPos, which Update then steps.
  /// </summary>
  private void DoCycleMovement()
  {
  	isRotateAround = true;
  	
  	// 垂直地面的，当成水平线，可以后面自己配置水平还是垂直
  	if(obPrefabData.moveDirection == 3 ||
  		obPrefabData.moveDirection == 6)
  	{
  		transform.position += transform.up * obPrefabData.moveDist;
  	}else
  	{
  		transform.position += transform.forward * obPrefabData.moveDist;
  	}
  	
  	// 水平圆周运动
  	switch((ObstacleCycleDirection)obPrefabData.moveDirection)
  	{
  	// The axis is taken once from the current transform. moveDirection values not listed here
  	// leave rotateAroundDir and cwValue as they were.
  	case ObstacleCycleDirection.X_CW:
  		rotateAroundDir = transform.right;
  		cwValue = 1;
  		break;
  	case ObstacleCycleDirection.X_CCW:
  		rotateAroundDir = transform.right;
  		cwValue = -1;
  		break;
  	case ObstacleCycleDirection.Y_CW:
  		rotateAroundDir = transform.up;
  		cwValue = 1;
  		break;
  	case ObstacleCycleDirection.Y_CCW:
  		rotateAroundDir = transform.up;
  		cwValue = -1;
  		break;
  	case ObstacleCycleDirection.Z_CW:
  		rotateAroundDir = transform.forward;
  		cwValue = 1;
  		break;
  	case ObstacleCycleDirection.Z_CCW:
  		rotateAroundDir = transform.forward;
  		cwValue = -1;
  		break;
  	}
  }
  
  /// <summary>
  /// Only straight movement has a return path; for other move types this only stops the tweens. In
  /// every case isMovementReverse is set and stays set until MovementCallback clears it.
  /// </summary>
  public bool DoMovementReverse(float delayTime)
  {
  	if(isMovementReverse)
  		return false;
  	
  	transform.DOKill();
  	
  	// 只有直线可以返回
  	if(obPrefabData.moveType == 1)
  		DoLineMovementReverse(delayTime);
  	
  	isMovementReverse = true;
  	return true;
  }
  
  private void DoLineMovementReverse(float delayTime)
  {
  	// Moves moveDist back along the opposite axis from the current position. delayTime applies
  	// only to the non-looping branch.
  	Vector3 dir = -1 * GetLineMoveDirection();
  	Vector3 targetPos = transform.position + dir * obPrefabData.moveDist;
  	float time = obPrefabData.moveDist/obPrefabData.moveSpeed;
  	// 停留一段时间
  	if(obPrefabData.moveLoop == 1)
  	{
  		// 循环
  		transform.DOMove(targetPos, time).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
  	}else
  	{
  		// 不循环
  		transform.DOMove(targetPos, time).SetDelay(delayTime).SetEase(Ease.InOutQuad).OnComplete(MovementReverseCallback);
  	}
  }
  
  /// <summary>
  /// Direction values not listed fall back to forward. The axes come from the current transform, so
  /// a rotated obstacle moves in its own frame.
  /// </summary>
  private Vector3 GetLineMoveDirection()
  {
  	Vector3 result = transform.forward;
  	
  	switch((ObstacleLineDirection)obPrefabData.moveDirection)
  	{
  	case ObstacleLineDirection.Up:
  		result = transform.up;
  		break;
  	case ObstacleLineDirection.Down:
  		result = -transform.up;
  		break;
  	case ObstacleLineDirection.Left:
  		result = -transform.right;
  		break;
  	case ObstacleLineDirection.Right:
  		result = transform.right;
  		break;
  	case ObstacleLineDirection.Forward:
  		result = transform.forward;
  		break;
  	case ObstacleLineDirection.Backward:
  		result = -transform.forward;
  		break;
  	}
  	
  	return result;
  }
  
  /// <summary>
  /// Finishing the forward move allows the reverse move again, and finishing the reverse move
  /// allows the forward move, so the two alternate.
  /// </summary>
  private void MovementCallback()
  {
  	this.isMovementReverse = false;
  	MovementFinish();
  }
  
  private void MovementReverseCallback()
  {
  	this.isMovement = false;
  	MovementReverseFinish();
  }
  
  protected void RotateAround()
  {
  	// Turns about oldPos by cwValue × moveSpeed × deltaTime degrees; for example, moveSpeed 90 at
  	// 60 fps gives 1.5 degrees per frame. The rotation is then reset, so the object circles
  	// without turning.
  	transform.RotateAround(this.oldPos, this.rotateAroundDir, this.cwValue * obPrefabData.moveSpeed * Time.deltaTime);
  	transform.rotation = Quaternion.Euler(oldRotation);
  }
  
  /// <summary>
	/// 行为碰撞
	/// </summary>
	public void ReadyMarioHit(Transform playerTrans, float duration = 2, float rotateTime = 0.5f)
	{
		// Prepares the knock-away flight. DoMarioHit then moves the object each frame.
		isMarioHit = true;
		marioDuration = duration;
		// 随机翻滚轴
		Vector3 rotation = new Vector3(360,0,0);
		// This int Range call returns 0 to 99. Values 1–32 pick the y axis, 33–65 the z axis, and
		// 0 or 66–99 keep the x axis.
		float ran = UnityEngine.Random.Range(0, 100);
		if (ran > 0 && ran < 33)
		{
			rotation = new Vector3(0,360,0);
		}
		else if (ran >= 33 && ran < 66)
		{
			rotation = new Vector3(0,0,360);
		}
		
		transform.DOKill();
		// Each loop adds one full local turn, giving a steady spin that takes rotateTime seconds
		// per turn until DOKill.
		transform.DORotate(rotation, rotateTime, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
		
		int nDir = 1;
		// 75 of the 100 values pick the -right side of the player.
		if (UnityEngine.Random.Range(0, 100) < 75)
		{
			nDir = -1;
		}
		
		// The int Range calls exclude their upper bound, so the side and forward weights are 3–7
		// and the up weight is 2–4. For example, (-5, 3, 6) in the player's frame before
		// normalising.
		Vector3 dir = UnityEngine.Random.Range(3, 8) * nDir * playerTrans.right + UnityEngine.Random.Range (2, 5) * playerTrans.up + UnityEngine.Random.Range(3, 8) * playerTrans.forward;
		
		marioDirection = dir.normalized;
		// Initial speed is 15–24 units per second.
		marioSpeed = UnityEngine.Random.Range(15, 25);
		marioTime = 0;
		marioStartTime = Time.time;
		this.DisableCollider();
	}
	
	public bool DoMarioHit(bool isTriggerObs = false)
	{

		// The object stays in place for 0.1 s after ReadyMarioHit. Speed then drops 2 units per
		// second, so 20 becomes 16 after a 2 second flight.
		if (isMarioHit && Time.time - marioStartTime > 0.1f)
		{
			transform.position += marioSpeed * marioDirection * Time.deltaTime;
			marioSpeed -= 2 * Time.deltaTime;
			marioTime += Time.deltaTime;
			
			// Because isMarioHit is set, FinishTrigger runs even when canDestory is not 1. With
			// isTriggerObs, it asks for destruction and trigger cleanup; otherwise it does the
			// default finish.
			if (marioTime >= marioDuration)
			{
				transform.DOKill();

				if(isTriggerObs){
					FinishTrigger(true,0f,isTriggerObs,false);
				}
				else{
					FinishTrigger();
				}
				return true;
			}
			return false;
		}
		return false;
	}
	
	/// <summary>
	/// Only counts time and never moves the object. DoMarioHitExplode starts this state without
	/// setting a direction or speed.
	/// </summary>
	public bool DoMarioHit4Wall()
	{
		if (isMarioHit)
		{
			marioTime += Time.deltaTime;
			
			if (marioTime >= marioDuration)
			{
				transform.DOKill();
				FinishTrigger();
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// 爆炸类似魔兽释放道具，不运动
	/// </summary>
	/// <param name='duration'>
	/// Duration.
	/// </param>
	public void DoMarioHitExplode(float duration = 2)
	{
		isMarioHit = true;
		marioDuration = duration;
		transform.DOKill();
		marioTime = 0;
		this.DisableCollider();
	}
	
  	/// <summary>
  	/// 播放攻击特效
  	/// </summary>
  	public void PlayAttackEffect(float delay = 0f)
  	{
  		// attackEffect has to be assigned; its object is activated before the effect plays.
  		attackEffect.gameObject.SetActive(true);
  		attackEffect.PlayEffectDelay(delay);
  		Debug.Log("PlayAttackEffect");
  
  	}// end func PlayAttackEffect
	
	/// <summary>
	/// 初始实例对象.
	/// </summary>
	public abstract void InitObstacle();
	
	/// <summary>
	/// 生成确定，被激活意味着明确可用.
	/// </summary>
	public abstract void FinishGenObstacle();
	
	/// <summary>
	/// 展示实例对象.
	/// </summary>
	public abstract void ShowObstacle();
	
	/// <summary>
	/// 隐藏实例对象.
	/// </summary>
	public abstract void HideObstacle();
	
	/// <summary>
	/// 对象重新激活 .
	/// </summary>
	public abstract void ActiveObstacle();
	/// <summary>
	/// 禁用碰撞
	/// </summary>
	public abstract void DisableCollider();
	
	/// <summary>
	/// Called by the completion callbacks after the movement flags are updated.
	/// </summary>
	public abstract void MovementFinish();
	public abstract void MovementReverseFinish();
	
	public abstract void SetLayer4Guide(int layerId);
	
	public abstract void DoSoul();
	
	public abstract void ResetSoul();
}
