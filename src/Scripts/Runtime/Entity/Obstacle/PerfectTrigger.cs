/*
 * Trigger child of an obstacle that reacts to the race player's model collider. On entry it may
 * run a cool check and, for the local player, the model's DoSoul. On exit it marks the obstacle
 * passed with a Perfect result. Both are skipped before the race starts or while the player is
 * hit-protected.
 */
using UnityEngine;

/// <summary>
/// 障碍物的触发器部分
/// 
/// 其主要作用有两个：
/// 1. 添加碰撞器部分，保证每个模型都存在对应的碰撞器。
/// 2. 组件将根据进入碰撞器的时间在不同的QTE状态之间切换。
/// </summary>
public class PerfectTrigger : MonoBehaviour {

	/// <summary>
	/// The model base.
	/// </summary>
	public ObstacleModelBase modelBase;

	/// <summary>
	/// The ob prefab data.
	/// </summary>
	private DataObstaclePrefab obPrefabData;
	
	/// <summary>
	/// When no model is assigned, falls back to the parent and then the parent's children. The
	/// config lookup below needs modelBase to be set.
	/// </summary>
	void Start () {
		if (modelBase == null) {
			modelBase = transform.parent.GetComponent<ObstacleModelBase> ();
			if (modelBase == null) {
				modelBase = transform.parent.GetComponentInChildren<ObstacleModelBase> ();
			}
		}

		obPrefabData = ConfigDataModel.getInstance().GetObstacleEle(modelBase.obstacleType, modelBase.obstacleId);
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag (DalsarexConstant.TAG_RACE_PLAYER_MODEL)) {
			// The collider belongs to the model, so the PlayerController is read from its parent.
			PlayerController pc = other.transform.parent.GetComponent<PlayerController>();

			//比赛是否开始
			if (!pc.racePlayerInfo.isStart) {
				return;
			}

			//是否免疫
			if (pc.IsHitProtect()) {
				return;
			}

			//是冷眼还是热眼。只有冷眼或者热眼才判断。
			//墙头草的特殊情况
			if (obPrefabData.coolType != (int)CoolType.HOT) {
				//障碍物存在cool类型的时候，会先检测cool类型的情况
				pc.PlayerCool(modelBase.GetGenerateId(), obPrefabData.coolType);
			}

			//只有玩家需要触发灵魂检测
			if (pc.isPlayer) {
				modelBase.DoSoul();
			}
		}
	}
	
	void OnTriggerExit(Collider other) {
		//只有离开区域的时候，玩家没有成功度过障碍物的话，那么就表示已经玩家过了该障碍物
		if (other.gameObject.CompareTag (DalsarexConstant.TAG_RACE_PLAYER_MODEL)) {
			PlayerController pc = other.transform.parent.GetComponent<PlayerController>();

			//比赛是否开始
			if (!pc.racePlayerInfo.isStart) {
				return;
			}

			//是否免疫
			if (pc.IsHitProtect()) {
				return;
			}

			pc.MarkToPassObstacle(modelBase.GetGenerateId(), modelBase.obPrefabData, QTEResult.Perfect);
		}
	}
}
