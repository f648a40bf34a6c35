/*
 * Drives this object's Animator and PlayerEmotion. Awake shows the idle emotion, SetPlayerState
 * writes the state as an integer animator parameter, and SetIdleTrigger fires the idle trigger.
 */
using UnityEngine;

public class PlayerSubController : MonoBehaviour {
    private Animator _animator;
    private PlayerEmotion _playerEmotion;

    void Awake() {
        _animator = GetComponent<Animator>();
        _playerEmotion = GetComponent<PlayerEmotion>();
        _playerEmotion.ShowEmotion((int) PlayerEmotionIndex.IDLE, 12);
    }

    public void SetPlayerState(PlayerState playerState) {
        _animator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int) playerState);
    }

    public void SetIdleTrigger() {
        _animator.SetTrigger("idleTrigger");
    }
}
