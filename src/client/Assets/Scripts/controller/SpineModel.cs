/*
 * Hazard obstacle with an animated model. While the race state is Racing, it plays its Animation
 * once when visible within 5 units of the main camera, and rewinds to frame 0 when it leaves view.
 * It also steps configured movement and advances any knock-away flight. On contact with a started
 * player whom IsHitProtect and IsGod do not exempt, a big-mario player knocks it away. Otherwise
 * its buffs apply unless a shield absorbs them, followed by the god buff, a failure record and a
 * pooled impact effect.
 */
using UnityEngine;
using DG.Tweening;

public class SpineModel : ObstacleModelBase {
		public Renderer spineRenderer;
		
		public UnityEngine.Animation spineAnimation;
		
		public int effectId;
		
		// 用于play一次spinenim的flag位，以免每次进入视野就播放一次
		private bool isPlayed;

		private bool isSampleAnimation;
		
		void Awake()
		{
			// Starting as sampled means nothing is rewound until the animation has played once.
			isSampleAnimation = true;
		}
		
		void Update () 
		{
			if(SingletonBase<RaceManager>.getInstance().raceInfo.raceState != RaceState.Racing)
			{
				// 如果不是比赛状态则不播放spine动画
				return;
			}
			
			
			if(spineRenderer.isVisible)
			{
				if(spineAnimation != null)
				{
					float dis = Vector3.Distance(transform.position, Camera.main.transform.position);
					// isPlayed prevents replays while the renderer stays visible. It is cleared
					// once the renderer leaves view, so the animation can play on the next
					// approach.
					if(dis < 5 && !isPlayed)
					{
						isPlayed = true;
						spineAnimation.Play();
						isSampleAnimation = false;
					}
				}
			}
			else
			{
				isPlayed = false;
				
				if(spineAnimation != null && !isSampleAnimation)
				{
					spineAnimation.gameObject.SampleAnimation(spineAnimation.clip, 0);
					isSampleAnimation = true;
				}
			}
			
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
			
			// Has no effect unless ReadyMarioHit has started a flight.
			DoMarioHit();
		}
		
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
			
			if(perfectIsOn) {
				perfectTrigger.gameObject.SetActive(true);
			}
			if(goodIsOn) {
				goodTrigger.gameObject.SetActive(true);
			}
		}
		
		public override void HideObstacle()
		{
			gameObject.SetActive(false);
			
			perfectTrigger.gameObject.SetActive(false);
			goodTrigger.gameObject.SetActive(false);
		}
		
		public override void ActiveObstacle()
		{
			
		}
		
		public override void DisableCollider()
		{
		}
		
		public override void SetLayer4Guide(int layerId)
		{
			spineRenderer.gameObject.layer = layerId;
		}
		
		public override void MovementFinish(){}
		public override void MovementReverseFinish(){}
		
		
		public override void DoSoul()
		{
			if(soulEffectDisappearGo != null)
			{
				soulEffectDisappearGo.gameObject.SetActive(true);
				
				soulEffectDisappearGo.PlayEffect();
			}
		}
		
		public override void ResetSoul()
		{
			if(soulEffectDisappearGo != null)
			{
				soulEffectDisappearGo.gameObject.SetActive(false);
			}
		}
		
		void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
			{
				PlayerController pc = (PlayerController)other.transform.parent.GetComponent(typeof(PlayerController));
				if(!pc.racePlayerInfo.isStart)
				{
					return;
				}
				
				if(pc.IsHitProtect())
				{
					return;
				}
				
				if(pc.IsGod())
				{
					return;
				}
				
				bool checkIgnore = false;
				// 设置了无视障碍道具效果
				if(pc.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
				{
					// A player who ignores this obstacle type still gets the buffs, but with
					// onlyHp set.
					checkIgnore = true;
				}
				
				if(pc.racePlayerInfo.isBigMario)
				{
					// 大玛丽奥时，要修改为技能模式
					ReadyMarioHit(pc.transform, 2, 0.5f);
					// 如果变大则播放碰撞特效
					pc.PlayerMarioHitEffect(transform.position);

					// 标记障碍通过到玩家行为
					pc.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
					
					return;
				}
				
				// 这里的id其实不是realid，而是playerid
				string id = pc.racePlayerInfo.playerId;
				
				// When this returns false, a shield absorbed the hit and the failure handling
				// below is skipped, but the obstacle is still finished.
				bool state = LaunchBuffEffect(id, true, checkIgnore);
				
				if(state)
				{
					LaunchGod(id);
					
					// 障碍碰撞死亡日志
					pc.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
					
					// 关闭灵魂疾速状态
					ResetSoul();
					
					// 播放碰撞爆炸特效
					Transform effect = PathologicalGames.PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("Effect_ciqiu_" + effectId);
					effect.parent = pc.transform;
					// Places the effect, now a child of the player, at the obstacle's position
					// expressed in the player's local space.
					effect.localPosition = pc.transform.InverseTransformPoint(transform.position);
					effect.localRotation = Quaternion.identity;
					effect.gameObject.SendMessage("PlayEffect");
				}
				
				// Buff只要有反馈就是无敌，不再区分类型了
				FinishTrigger();
			}
		}
}
