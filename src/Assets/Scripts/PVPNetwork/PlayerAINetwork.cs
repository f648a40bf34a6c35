/*
 * Moves a remote PVP opponent from network packets. DoPVPUpdate queues each decoded update and
 * turns playback on. Each Update then takes the oldest packet, or the one after it when that
 * packet is older than serverTime minus 0.08. It predicts a target position from the packet's
 * position, velocity and gravity over the time since the previous packet, and spreads the gap to
 * that target over frameGap frames. Between packets it reuses the last packet; after frameGap
 * uses, it moves by velocity alone. DoPVPAct applies single actions such as jumps and nitro, and
 * the race-end actions stop playback.
 */
using UnityEngine;
using DalsarexConstantDefine;
using System.Collections.Generic;

public class PlayerAINetwork : MonoBehaviour
{
    /// <summary>
    /// Seconds subtracted from serverTime. A dequeued packet older than that is swapped for the
    /// next one, but only when another packet is queued.
    /// </summary>
    private float interpolationBackTime = 0.08f;

    private Animator _animator;
    private PlayerController _playerController;
    private PlayerEffectController _playerEffectController;
    private PlayerSkillController _playerSkillController;
    private PlayerEmotion _playerEmotion;
    private PlayerState _lastPlayerState;

    int m_TimestampCount;
    readonly PlayerActionInfo[] m_BufferedInfo = new PlayerActionInfo[20];
    /// <summary>
    /// First-in first-out queue filled by DoPVPUpdate. Update removes at most two packets per frame
    /// and applies one of them.
    /// </summary>
    private List<PlayerActionInfo> _buffedList = new List<PlayerActionInfo>();

    // Use this for initialization
    void Start()
    {
        _playerController = GetComponent<PlayerController>();
        _playerEffectController = GetComponent<PlayerEffectController>();
        _playerSkillController = GetComponent<PlayerSkillController>();
        _playerEmotion = GetComponent<PlayerEmotion>();
        _animator = _playerController.playerAnimator;
    }

    /// <summary>
    /// Packet applied on the previous frame. DoPVPUpdate seeds it with a placeholder whose
    /// packIndex is -1, so the first real packet takes the simple extrapolation path and frames
    /// before that packet return early.
    /// </summary>
    private PlayerActionInfo _lastInfo;
    /// <summary>
    /// Set by DoPVPUpdate and cleared by PVPDead or PVPFinish; Update does nothing while this is
    /// false.
    /// </summary>
    private bool _isDoing;
    private double _lastServerTime;
    void Update()
    {
        if (_isDoing)
        {
            double time = SocketClient.GetInstance().serverTime;
            PlayerActionInfo curInfo;
            if (_buffedList.Count > 0)
            {
                _lastServerTime = time;
                double interpolationTime = time - interpolationBackTime;

                curInfo = _buffedList[0];
                _buffedList.RemoveAt(0);
                // Drops at most one stale packet per frame. For example, serverTime 10.00 gives a
                // cutoff of 9.92, so a head packet stamped 9.90 is replaced by the next queued
                // packet.
                if (curInfo.serverTime < interpolationTime && _buffedList.Count > 0)
                {
                    curInfo = _buffedList[0];
                    _buffedList.RemoveAt(0);
                }
                if (_lastInfo.packIndex == -1)
                {
                    // The first packet after the placeholder is aimed 0.099 s of straight-line
                    // motion ahead; linearDelta is not computed for it.
                    curInfo.drPos = curInfo.pos + curInfo.curVelocity * 0.099f;
                }
                else
                {
                    // Seconds between this packet's timestamp and the previous packet's; the
                    // prediction below runs over this span.
                    float dt = (float)(curInfo.timestamp - _lastInfo.timestamp);
                    PlayerState state = curInfo.GetLastPlayerState();
                    Vector3 acceleration = Vector3.zero;
                    // Vertical acceleration comes from the local race data for the sender's last
                    // state. Any other state leaves acceleration at zero and curInfo.gravity as it
                    // was decoded.
                    if (state == PlayerState.Jumping1st || state == PlayerState.Jumping2nd
                       || state == PlayerState.Falling)
                    {
                        curInfo.gravity = _playerController.racePlayerInfo.gravity;
                        acceleration = new Vector3(0, curInfo.gravity, 0);
                    }
                    else if (state == PlayerState.AirSliding)
                    {
                        curInfo.gravity = _playerController.racePlayerInfo.slideGravity;
                        acceleration = new Vector3(0, curInfo.gravity, 0);
                    }
                    //原来的公式：deltaPos = v0 * t + 1/2 * a * t * t
                    //现在的需求，简单且尽可能靠近实际
                    //根据方向决定断开时间
                    //先判断是否上升(y速度>0)，上升的情况则断开点为y速度为0
                    //下降的情况断开时间为进入碰撞体latitude表面的时间
                    float breakTime = -1f;
                    Vector3 deltaPos;
                    //下落
                    if (curInfo.gravity != 0)
                    {
                        if (curInfo.curVelocity.y >= 0)
                        {
                            breakTime = curInfo.curVelocity.y / acceleration.y;
                        }
                        else
                        {
                            float v0 = -curInfo.curVelocity.y;
                            float delta = curInfo.DTG;
                            float a = curInfo.gravity;
                            breakTime = (float)(-1 * v0 + Mathf.Sqrt(v0 * v0 - 2 * a * -delta)) / a;
                        }
                        // The interval ends before the cut, so motion stays a parabola for all of
                        // dt. For example, vy 6, g 20 and dt 0.1 move y by 0.6 − 0.1 = 0.5, and vy
                        // becomes 4.
                        if (breakTime > dt)
                        {
                            deltaPos = curInfo.curVelocity * dt - acceleration * 0.5f * dt * dt;
                            curInfo.curVelocity -= acceleration * dt;
                        }
                        else
                        {
                            // The parabola runs up to breakTime and only horizontal velocity
                            // covers the rest of dt; afterward the packet keeps just that
                            // horizontal velocity.
                            float remainTime = dt - breakTime;
                            Vector3 vHor = curInfo.curVelocity;
                            vHor.y = 0;
                            deltaPos = curInfo.curVelocity * breakTime - acceleration * 0.5f * breakTime * breakTime + vHor * remainTime;
                            curInfo.curVelocity = vHor;
                        }
                    }
                    else
                    {
                        // With no gravity the packet is extrapolated in a straight line over dt.
                        deltaPos = curInfo.curVelocity * dt;
                    }
                    curInfo.drPos = curInfo.pos + deltaPos;
                    // Per-frame step that closes the gap from the current on-screen position to
                    // the predicted one in frameGap frames; for example, a 0.6 gap with frameGap 6
                    // moves 0.1 per frame.
                    curInfo.linearDelta = (curInfo.drPos - transform.position) / PVPNetwork.getInstance().frameGap;
                }
            }
            else
            {
                // With nothing queued, the previous packet keeps driving movement while its
                // usedCount grows.
                curInfo = _lastInfo;
            }
            // Still on the placeholder: no real packet has arrived yet.
            if (curInfo.packIndex == -1)
            {
                return;
            }

            // Lap and distance are copied straight from the packet, not predicted.
            _playerController.racePlayerInfo.curLoop = curInfo.curLoop;
            //保证距离是同一圈
            _playerController.racePlayerInfo.distance.SetValue(curInfo.distance);

            curInfo.usedCount++;
            if (GameManager.graphicSetting.FPS == 60 && Time.frameCount % 2 == 0)
            {
                curInfo.frameIndex++;
            }
            else
            {
                curInfo.frameIndex++;
            }

            PlayerState curPlayerState = curInfo.GetCurrentPlayerState();
            ProcessAnimator(curInfo, curPlayerState);
            _playerEmotion.ShowEmotionWithState(curPlayerState);

            // State effects play only when the replayed state changes, not on every frame.
            if (curPlayerState != _lastPlayerState)
            {
                _playerEffectController.PlayStateEffect(curPlayerState);
            }

            Vector3 pos;
            // Once the packet has driven more than frameGap frames the correction is finished;
            // movement then follows its velocity times frame time. With frameGap 6, frames 1 to 6
            // use linearDelta and frame 7 onward uses velocity.
            if (curInfo.usedCount > PVPNetwork.getInstance().frameGap)
            {
                pos = transform.position + curInfo.curVelocity * Time.deltaTime;
            }
            else
            {
                pos = transform.position + curInfo.linearDelta;
            }
            // A NaN component, such as one from a negative value under the square root in
            // breakTime, is logged and that frame's move is skipped.
            if (!float.IsNaN(pos.x) && !float.IsNaN(pos.y) && !float.IsNaN(pos.z))
            {
                transform.position = pos;
            }
            else
            {
                Debug.Log("curInfo.curVelocity=" + curInfo.curVelocity + ",curInfo.linearDelta=" + curInfo.linearDelta);
            }

            // Stored even when the position was rejected, so the next frame's dt and its fallback
            // path use this packet.
            _lastInfo = curInfo;
            _lastPlayerState = curPlayerState;
        }
    }

    //处理动画数据
    private void ProcessAnimator(PlayerActionInfo curInfo, PlayerState curPlayerState)
    {
        // Writes the packet's animator values to the opponent's Animator each frame. Integers and
        // bools are set every time; triggers are set only when their flag is true.
        AnimatorParamInfo animatorParamInfo = curInfo.GetCurrentAnimatorParam();
        //playerState
        _animator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)curPlayerState);

        //攀爬状态
        _animator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_CLIMB_STATE, animatorParamInfo.ClimbState);

        //triggerThrow
        if (animatorParamInfo.IsThrow)
        {
            _animator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_THROW);
        }

        //aniJump2ndEnd
        _animator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_2ND_END, animatorParamInfo.IsJump2ndEnd);

        //表情和鲁特进入情绪状态
        if (animatorParamInfo.IsCool1)
        {
            _animator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_COOL1);
        }
        if (animatorParamInfo.IsCool2)
        {
            _animator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_COOL2);
        }

        //aniCurve
        _animator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_START_CURVE, animatorParamInfo.IsStartCurve);

        _animator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_FALL, animatorParamInfo.IsJumpFall);

        if (animatorParamInfo.IsEmotion)
        {
            _animator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_EMOTION);
        }

        //受挫状态
        if (animatorParamInfo.IsHit03)
        {
            _animator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_HIT03);
        }

        _animator.speed = curInfo.GetCurrentAnimatorSpeed();
        //处理氮气储备
        if (_playerController.IsNitroState(curPlayerState))
        {
            _playerController.ShowNitroEquipment();
        }
        else
        {
            _playerController.HideNitroEquipment();
        }
    }

    //pvp更新
    public void DoPVPUpdate(PlayerActionInfo actionInfo)
    {
        // The first update creates the packIndex -1 placeholder that Update treats as its start
        // marker.
        if (_lastInfo == null)
        {
            _lastInfo = new PlayerActionInfo();
            _lastInfo.packIndex = -1;
        }
        _buffedList.Add(actionInfo);
        // Count is at least 1 right after Add, so any update turns playback on, including after
        // PVPDead or PVPFinish cleared it.
        if (_buffedList.Count >= 1)
        {
            _isDoing = true;
        }
    }

    //执行动作
    public void DoPVPAct(PlayerActionInfo actionInfo)
    {
        PlayerActType actType = (PlayerActType)actionInfo.actType;
        // Several action types are accepted and ignored; position comes only from update packets.
        switch (actType)
        {
            case PlayerActType.BtnStartDown:
                _playerController.racePlayerInfo.DoStartRun();
                break;
            case PlayerActType.BtnJumpDown:
                DoJump();
                break;
            case PlayerActType.BtnJumpUp:
                break;
            case PlayerActType.BtnLeftDown:
                break;
            case PlayerActType.BtnLeftUp:
                DoCurveQTEExtra((QTEResult)actionInfo.qteResult);
                break;
            case PlayerActType.BtnRightDown:
                break;
            case PlayerActType.BtnRightUp:
                DoCurveQTEExtra((QTEResult)actionInfo.qteResult);
                break;
            case PlayerActType.NitroStart:
                DoNitroStart();
                break;
            case PlayerActType.NitroEnd:
                DoNitroEnd();
                break;
            case PlayerActType.DestroyGo:
            case PlayerActType.ForceSyncPos:
                break;

            // Both race-end actions finish the race for this opponent and stop the per-frame
            // replay in Update.
            case PlayerActType.PVPDead:
                _playerController.FinishPvp();
                _isDoing = false;
                break;

            case PlayerActType.PVPFinish:
                _playerController.FinishPvp();
                _isDoing = false;
                break;
        }
    }

    //起跳
    public void DoJump()
    {
        // A remote jump only uses up one charge of the jump-height buff, never below zero; the
        // jump motion itself arrives through update packets.
        if (_playerController.racePlayerInfo.jumpHeightBuff != null && _playerController.racePlayerInfo.jumpHeightBuff.buffCount > 0)
        {
            _playerController.racePlayerInfo.jumpHeightBuff.buffCount--;
        }
    }

    //弯道掉速等状态
    public void DoCurveQTEExtra(QTEResult result)
    {
        // A Perfect result adds the sprint effect, and the drift effect is stopped on every left
        // or right release.
        if (result == QTEResult.Perfect)
        {
            _playerEffectController.DoEffectSprint(EffectOpType.Play);
        }
        _playerEffectController.DoEffectDrift(EffectOpType.Stop);
    }

    #region nitro
    //开启氮气
    public void DoNitroStart()
    {
        _playerEffectController.DoEffectNitro(EffectOpType.Play);
        _playerSkillController.DoTrigger(SkillTriggerType.Nitro, 0);
        _playerSkillController.DoSkillFXStart(1);
    }

    //退出氮气
    public void DoNitroEnd()
    {
        _playerEffectController.DoEffectNitro(EffectOpType.Stop);
        _playerSkillController.DoTrigger(SkillTriggerType.Nitro, -1);
        _playerSkillController.DoSkillFXStop(1);
        _playerSkillController.DoSkillFXStop(2);
    }
    #endregion
}
