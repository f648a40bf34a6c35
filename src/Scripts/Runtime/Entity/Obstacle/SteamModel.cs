/*
 * Steam obstacle that starts hidden. When shown, it turns on its effect, the enabled triggers, and
 * its sound if SFX is on. Touching the player model applies a buff unless the race has not started
 * or the player is protected or invulnerable; a player in the big state passes it as Perfect
 * instead.
 */
using UnityEngine;
using PathologicalGames;

public class SteamModel : ObstacleModelBase {

	public Renderer steamRenderer;

	public GameObject effect;

	/// <summary>
	/// The sound.
	/// </summary>
	public AudioSource sound;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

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
		effect.SetActive (true);

		// Only triggers flagged on are enabled here, while HideObstacle turns both off.
		if (perfectIsOn) {
			perfectTrigger.gameObject.SetActive(true);
		}

		if (goodIsOn) {
			goodTrigger.gameObject.SetActive(true);
		}

		if(AudioManager.GetInstance().isSFXOn){
			sound.enabled = true;
			sound.Play();
		}

	}

	public override void HideObstacle() {
		this.gameObject.SetActive(false);
		effect.SetActive (false);

		perfectTrigger.gameObject.SetActive(false);
		goodTrigger.gameObject.SetActive(false);

		sound.enabled = false;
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
			if (!pc.racePlayerInfo.isStart) {
				return;
			}

			//是否免疫
			if (pc.IsHitProtect()) {
				return;
			}

			if (pc.IsGod()) {
				return;
			}

			//因为道具“指针设备”所导致的钻空特效
			bool isSpecialFly = false;
			// isSpecialFly is passed on to LaunchBuffEffect rather than ending the check early.
			if (pc.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType)) {
				isSpecialFly = true;
			}

			//是否巨人状态
			if (pc.racePlayerInfo.isBigMario) {
				pc.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
			} else {

				string opponentId = pc.racePlayerInfo.playerId;
				bool fireBuffSuccess = LaunchBuffEffect(opponentId, true, isSpecialFly);
				
				// On success, the player is made invulnerable, the failure is recorded, and a
				// pooled steam effect is attached at the player's origin.
				if (fireBuffSuccess) {
					//处于无敌状态
					LaunchGod (opponentId);
					
					
					pc.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
					
					Transform tstFire = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("Effect_char_steam");
					tstFire.parent = pc.transform;
					tstFire.localPosition = Vector3.zero;
					tstFire.localRotation = Quaternion.identity;
					
					tstFire.gameObject.SendMessage("PlayEffect");
				}

				// Runs whether or not the buff fired, but not in the big state branch.
				FinishTrigger ();
			}
		}
	}
}
