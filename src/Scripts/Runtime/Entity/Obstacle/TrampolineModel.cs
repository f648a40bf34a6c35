/*
 * Trampoline obstacle that starts hidden and returns its animation to the first frame whenever it
 * is shown. On contact with a player model that has not finished, it applies a buff, plays its
 * animation, and plays the trampoline sound.
 */
using UnityEngine;

/// <summary>
/// Trampoline model.
/// </summary>
public class TrampolineModel : ObstacleModelBase {

	/// <summary>
	/// The trampoline renderer.
	/// </summary>
	public Renderer trampolineRenderer;

	/// <summary>
	/// The _animation.
	/// </summary>
	private Animation _animation;

	// Use this for initialization
	void Awake () {
		// The Animation is taken from the renderer's object, so trampolineRenderer must be
		// assigned before Awake.
		_animation = trampolineRenderer.gameObject.GetComponent<Animation> ();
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

		// Sampling at time 0 puts the model on the clip's first frame after an earlier play.
		_animation.gameObject.SampleAnimation (_animation.clip, 0);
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

	/// <summary>
	/// There is no race start check here; only finished players and ignored obstacle types are
	/// skipped.
	/// </summary>
	private void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag (DalsarexConstant.TAG_RACE_PLAYER_MODEL)) {
			PlayerController pc = other.transform.parent.GetComponent<PlayerController>();

			if(pc.racePlayerInfo.isFinish){
				return;
			}

			//因为道具“指针设备”所导致的钻空特效
			if (pc.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType)) {
				return;
			}
			
			string opponentId = pc.racePlayerInfo.playerId;
			LaunchBuffEffect(opponentId, false, false);

			_animation.Play();

			//如果是蹦床弹人，播放声音
			if(pc.isPlayer){
				// The local player's sound is placed on the main camera, and other players' sounds
				// on their own transform.
				AudioSource source = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_TRAMPOLINE, Camera.main.transform, 1);
			}else{
				AudioSource source = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_TRAMPOLINE, pc.transform, 1);
			}
		}
	}
}
