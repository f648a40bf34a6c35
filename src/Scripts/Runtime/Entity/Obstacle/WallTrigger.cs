/*
 * Wall trigger that is active only in PVP races. When an AI player in the big state hits it, the
 * parent obstacle either explodes or runs ReadyMarioHit, depending on graphics settings, and the
 * hit effect plays at the parent's position.
 */
using UnityEngine;

public class WallTrigger : MonoBehaviour {

	ObstacleModelBase _modelBase;
	
	void Start () {
		_modelBase = transform.parent.GetComponent<ObstacleModelBase> ();
		if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP) {
			gameObject.SetActive(true);
		} else {
			gameObject.SetActive(false);
		}
	}

	void Update () {
	}

	void OnTriggerEnter(Collider other) {
		// Reacts to the player root tag, not the model tag, so the PlayerController is read from
		// the collider's own object.
		if (other.gameObject.CompareTag (DalsarexConstant.TAG_RACE_PLAYER)) {
			PlayerController pc = other.gameObject.GetComponent<PlayerController>();

			//不是玩家而是机器人，且撞到自己，则爆炸
			if (!pc.isPlayer && pc.racePlayerInfo.isBigMario) {
				if(GameManager.graphicSetting.canExplode){
					_modelBase.DoMarioHitExplode(2);
				}else{
					_modelBase.ReadyMarioHit(this.transform, 2, 0.5f);
				}
				pc.PlayerMarioHitEffect(this.transform.parent.position);
				return;
			}
		}
	}
}
