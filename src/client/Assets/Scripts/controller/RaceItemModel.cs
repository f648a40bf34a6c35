/*
 * Collectible race item. Each frame it steps configured movement, starts one-shot movement when a
 * player comes within moveTriggerDist, and drifts toward a magnet owner. When a started player's
 * model touches it, it applies the item's buffs and plays a pooled effect and a sound chosen by
 * obstacleType. It then records the pickup on the player's info, posts a notification for the
 * local player, and finishes the trigger.
 */
using UnityEngine;
using DG.Tweening;

public class RaceItemModel : ObstacleModelBase {
	public Renderer raceItemRenderer;
	
	public GameObject effect;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!gameObject.activeSelf)
		{
			return;
		}
		
		// base.Update steps the orbit. The proximity check runs every frame, but DoMovement's
		// isMovement flag keeps it from restarting the move.
		if(obPrefabData != null && obPrefabData.moveType != 0)
		{
			base.Update();
			if(obPrefabData.moveLoop == 0)
			{
				// 单次运动，自动检测运动触发条件并触发运动
				float dist = RaceScene.getInstance().DistMinToPlayer(transform.position);
				if(dist < obPrefabData.moveTriggerDist)
				{
					DoMovement();
				}
			}
		}
		
		if(magnetTrackId != 0)
		{
			// Moves toward the magnet owner at a fixed 8 units per second, whatever the distance.
			Vector3 target = RaceScene.getInstance().GetPlayerControllerByTrackId(magnetTrackId).transform.position;
			Vector3 dir = (target - transform.position).normalized;
			
			transform.position += dir * 8 * Time.deltaTime;
		}
	}
	
	/// <summary>
	/// A new item stays hidden until ShowObstacle activates it.
	/// </summary>
	public override void InitObstacle()
	{
		HideObstacle();
	}
	
	public override void FinishGenObstacle()
	{
		// 循环运动在这里设置开始运动
		if(obPrefabData != null && obPrefabData.moveLoop == 1)
		{
			DoMovement();
		}
	}
	
	public override void ShowObstacle()
	{
		gameObject.SetActive(true);
		
		if(effect != null)
		{
			effect.SetActive(true);
		}
	}
	
	public override void HideObstacle()
	{
		gameObject.SetActive(false);
		
		if(effect != null)
		{
			effect.SetActive(false);
		}
	}
	
	public override void ActiveObstacle()
	{
		
	}
	
	public override void DisableCollider()
	{
		
	}
	
	public override void SetLayer4Guide(int layerId)
	{
		raceItemRenderer.gameObject.layer = layerId;
	}
	
	public override void MovementFinish(){}
	public override void MovementReverseFinish(){}
	
	public override void DoSoul(){}
	
	public override void ResetSoul(){}

	void OnTriggerEnter(Collider other)
	{
		// A finished item ignores further contacts.
		if(isTriggerred) { return; }
		
		// 判断当前碰到的对象是否为主角
		if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
		{
			// The collider tagged as the player model is on a child of the object that carries
			// PlayerController.
			PlayerController pc = (PlayerController)other.transform.parent.GetComponent(typeof(PlayerController));
			if(!pc.racePlayerInfo.isStart)
			{
				return;
			}
			
			// 有主角触发的.
			// 已经结束的不再触发吃道具死亡事件
			if(pc.racePlayerInfo.isFinish)
			{
				// A player who has finished does not collect. A magnet-pulled item is still
				// removed so it does not keep following them.
				if(magnetTrackId != 0)
				{
					FinishTrigger(false, 0.2f);
				}
				return;
			}
			
			// 刚发射的道具，吃不到它。
			if(genPlayerId == pc.racePlayerInfo.playerId && Time.time - genTime < 5) 
			{
				// The player that emitted this item cannot collect it for 5 seconds after genTime.
				return; 
			}
			
			if(pc.isShowLevel && !pc.isPlayer)
			{
				return;
			}
			
			string str = pc.name;
			// The track id is the part of the controller's name after the first underscore, so a
			// name like "X_3" gives 3. int.Parse throws if that part is not a number.
			int trackId = int.Parse(str.Split('_')[1]);
			string pid = pc.racePlayerInfo.playerId;
			
			if(magnetTrackId != 0 && magnetTrackId != trackId)
			{
				// 由磁铁产生的道具，自己的别人不吃
				return;
			}
			
			// Pickups skip the shield check, and the return value is ignored.
			LaunchBuffEffect(pid, false);
			
			if (obstacleType == 12)
			{
				// cake
				bool isMagnet = magnetTrackId != 0 && magnetTrackId == pc.racePlayerInfo.trackId;
				// The effect is parented to the player only when this player's own magnet pulled
				// the item.
				PlayItemEffect(pc, "Effect_obj_point_hit", isMagnet);
				
				// play sound
				if(pc.isPlayer)
				{
					UnityEngine.AudioSource audio_src = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_CAKE,Camera.main.transform, 1f);
				}
				else
				{
					UnityEngine.AudioSource audio_src = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_CAKE, pc.transform, 1f);
				}
			}
			else if (obstacleType == 15)
			{
				// bottle
				bool isMagnet = magnetTrackId != 0 && magnetTrackId == pc.racePlayerInfo.trackId;
				PlayItemEffect(pc, "Effect_prop_hp_bottle", isMagnet);
				
				// play sound
				if(pc.isPlayer)
				{
					UnityEngine.AudioSource audio_src = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM,Camera.main.transform, 1f);
				}
				else
				{
					UnityEngine.AudioSource audio_src = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, pc.transform, 1f);
				}
			}
			else if (obstacleType == 17)
			{
				// shield
				PlayItemEffect(pc, "Effect_prop_shield_instance", true);
				
				// play sound
				if(pc.isPlayer)
				{
					UnityEngine.AudioSource audio_src = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM,Camera.main.transform, 1f);
				}
				else
				{
					UnityEngine.AudioSource audio_src = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, pc.transform, 1f);
				}
			}
			else if (obstacleType == 1)
			{
				// coin
				bool isMagnet = magnetTrackId != 0 && magnetTrackId == pc.racePlayerInfo.trackId;
				PlayItemEffect(pc, "EffectCollectCoins", isMagnet);
				
				// play sound
				string soundName = SoundConstant.EFFECT_GET_COIN + pc.racePlayerInfo.soundCoinIndex;
				
				// The sound name uses the value before the increment. The index wraps to 1 once it
				// passes 5.
				pc.racePlayerInfo.soundCoinIndex++;
				if(pc.racePlayerInfo.soundCoinIndex > 5) { 
					pc.racePlayerInfo.soundCoinIndex = 1; 
				}
				
				if(pc.isPlayer)
				{
					UnityEngine.AudioSource audio_src = SingletonBase<AudioManager>.GetInstance().PlayEffect(soundName,Camera.main.transform, 1f);
				}
				else
				{
					UnityEngine.AudioSource audio_src = SingletonBase<AudioManager>.GetInstance().PlayEffect(soundName, pc.transform, 1f);
				}
			}
			else if (obstacleType == 28)
			{
				// battery
				bool isMagnet = magnetTrackId != 0 && magnetTrackId == pc.racePlayerInfo.trackId;
				PlayItemEffect(pc, "EffectCollectBattery", isMagnet);
				
				// play sound
				if(pc.isPlayer)
				{
					UnityEngine.AudioSource audio_src = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, Camera.main.transform, 1f);
				}
				else
				{
					UnityEngine.AudioSource audio_src = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, pc.transform, 1f);
				}
			}
			else
			{
				// boost
				bool isMagnet = magnetTrackId != 0 && magnetTrackId == pc.racePlayerInfo.trackId;
				PlayItemEffect(pc, "Effect_obj_nitrogen_hit", isMagnet);
				
				// play sound
				if(pc.isPlayer)
				{
					UnityEngine.AudioSource audio_src = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, Camera.main.transform, 1f);
				}
				else
				{
					UnityEngine.AudioSource audio_src = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, pc.transform, 1f);
				}
			}
			
			// 以后好统计每个玩家的已经吃到的道具数量
			pc.racePlayerInfo.AddEatObstacleDict(obstacleType, obstacleId);
			// 以后好统计每个玩家的spine动物已经吃到的数量
			pc.racePlayerInfo.AddEatObstacleDictOnlyTypeKey(obstacleType);
			
			// 如果是本玩家就抛出通知.
			if(pc.isPlayer)
			{
				// 氮气，苹果
				// 发送消息.
				SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + (200 + obstacleType), NotificationPool.GetInstance().GetNote(200 + obstacleType));
			}
			
			// 如果是本玩家自己的磁铁吃到的道具，没有吃到效果，立即透明
			if(magnetTrackId != 0 && magnetTrackId == trackId)
			{
				FinishTrigger(false , 0);
			}else
			{
				// Items not pulled by the collecting player's magnet shrink over 0.2 s while they
				// are removed.
				FinishTrigger(false, 0.2f);
			}
		}
	}
	
	/// <summary>
	/// Spawns the effect from the shared pool at the item's position. When it is attached to the
	/// player, it is reparented and reset to the player's origin, then raised 0.3 units, except the
	/// shield effect, which stays at the origin.
	/// </summary>
	private void PlayItemEffect(PlayerController playerController, string effectName, bool isOnPlayer)
	{
		// isOnPlayer用于特效附加在人物上
		
		// 播放获取道具效果
		Transform effectObj = PathologicalGames.PoolManager.Pools [DalsarexConstant.BP_POOL].Spawn (effectName, transform.position, Quaternion.identity);
		
		if(isOnPlayer)
		{
			effectObj.parent = playerController.transform;
			effectObj.localPosition = Vector3.zero;
			effectObj.localScale = Vector3.one;
			effectObj.localRotation = Quaternion.identity;
			if(effectName != "Effect_prop_shield_instance")
			{
				// 盾牌特效skillHelper的spine没有调到尺子下，所以特效位置就不调了，直接用skillhelper的
				effectObj.localPosition = new Vector3(0f, 0.3f, 0f);
			}
		}

		// SendMessage requires a receiver by default, so the spawned effect needs a PlayEffect
		// method.
		effectObj.gameObject.SendMessage("PlayEffect");
	}// end func PlayItemEffect
}
