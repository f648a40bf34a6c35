/*
 * Region obstacle that applies its buff once per stay: dict records each player id on entry, so
 * repeated enter events do nothing. Exit calls ExitBuffEffect and forgets the id, but only when
 * oneShot is false. With oneShot true, ids are never removed, so each player triggers it at most
 * once while this component keeps its dict.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 触发型障碍物的单个持续触发逻辑。
/// 冰面、油面、空气墙、反向空气墙的逻辑是一样的，所以将他们提出到一个建模单元中去。
/// </summary>
public class TriggerRegionModel : ObstacleModelBase {

	private static Object effectObj = null;

	/// <summary>
	/// 触发器是否是一次性触发（玩家每次进入都会触发）,比如给玩家加速
	/// </summary>
	public bool oneShot = false;

	/// <summary>
	/// The renderer trans.
	/// </summary>
	public Transform rendererTrans;

	/// <summary>
	/// 记录每个选手是否已经进过触发器。用于验证一次性触发器的触发。
	/// </summary>
	private Dictionary<string, bool> dict = new Dictionary<string, bool>();

	/// <summary>
	/// Inits the obstacle.子类会重载该方法
	/// </summary>
	public override void InitObstacle() {
		HideObstacle ();
	}

	public override void FinishGenObstacle() {

	}

	public override void ShowObstacle() {
		this.gameObject.SetActive(true);
	}

	public override void HideObstacle() {
		this.gameObject.SetActive(false);
	}

	public override void ActiveObstacle() {
		
	}

	public override void DisableCollider() {
		
	}

	
	public override void SetLayer4Guide(int layerId) {
		
	}
	
	public override void MovementFinish() {
		
	}
	
	public override void MovementReverseFinish() {
		
	}

	public override void DoSoul() {
	}
	
	public override void ResetSoul() {
	}
	
	private void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag (DalsarexConstant.TAG_RACE_PLAYER_MODEL)) {
			PlayerController pc = other.transform.parent.GetComponent<PlayerController>();

			//比赛是否开始
			if(!pc.racePlayerInfo.isStart){
				return;
			}

			//如果是空气墙的话，检测一下是否玩家处于气垫状态
			if (obstacleType == (int)ObstacleType.INVISIBLE_WALL && pc.IsHitProtect()) {
				return;
			}

			if (obstacleType == (int)ObstacleType.INVISIBLE_WALL && pc.IsGod()) {
				return;
			}

			//因为道具“指针设备”所导致的钻空特效
			if (pc.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType)) {
				return;
			}

			//是否巨人状态
			if (obstacleType == (int)ObstacleType.INVISIBLE_WALL && pc.racePlayerInfo.isBigMario) {
				return;
			}

			// Blocks a second buff while the player id is still recorded.
			if (dict.ContainsKey (pc.racePlayerInfo.playerId)) {
				return;
			}

			//Fire Buff Success
			LaunchBuffEffect(pc.racePlayerInfo.playerId, false, false);

			dict.Add (pc.racePlayerInfo.playerId, true);
		}
	}

	void OnTriggerExit(Collider other) {
		// Runs even for players whose entry was skipped; Remove on an id that is not present does
		// nothing.
		if (!oneShot && other.gameObject.CompareTag (DalsarexConstant.TAG_RACE_PLAYER_MODEL)) {
			PlayerController pc = other.transform.parent.GetComponent<PlayerController>();

			ExitBuffEffect(pc.racePlayerInfo.playerId);

			dict.Remove(pc.racePlayerInfo.playerId);
		}
	}
}
