/*
 * Receives animation events from the model's Animator, which sits on a child of the player object.
 * Each event is forwarded to the parent's PlayerController or PlayerEmotion, or changes the
 * Animator's own parameters. The climb handlers move the climb-state parameter to 2 and then 3 as
 * each phase ends.
 */
using UnityEngine;

/// <summary>
/// 动画事件收入
/// </summary>
public class AnimationEventReceiver : MonoBehaviour
{
    private Animator animator;
    private PlayerController playerController;
    private PlayerEmotion playerEmotion;

    // Use this for initialization
    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        // These references are looked up in Start. Most handlers check playerController for null,
        // while FinishStumble, FinishHeadAct and FinishLanding2 assume the parent components
        // exist.
        animator = transform.GetComponent<Animator>();
        playerController = transform.parent.GetComponent<PlayerController>();
        playerEmotion = transform.parent.GetComponent<PlayerEmotion>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region run

    //走到起跑线完毕
    void FinishReadyMove()
    {
        if (playerController != null)
        {
            playerController.FinishReadyMove(false);
        }
    }

    //引擎启动完毕
    void FinishReadyShow()
    {
        if (playerController != null)
        {
            playerController.FinishReadyShow(); //开挂
        }
    }

    //起跑完毕
    void FinishStartRun()
    {
        if (playerController != null)
        {
            playerController.FinishStartRun(); //进入跑步状态
        }
    }

    #endregion

    #region climb
    //小跳2跳下
    void StartJump2ndDown()
    {
        // Only ever sets the flag to true; PVP replay also writes this parameter every frame from
        // packet data in ProcessAnimator.
        animator.SetBool(DalsarexConstantDefine.DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_2ND_END, true);
    }

    //攀爬停顿结束
    void FinishClimbHang()
    {
        if (playerController != null)
        {
            playerController.PlayerClimbUp(); //进入攀爬上升速度
        }
        // Climb state 2 follows the hang phase, and FinishClimbUp then moves it to 3.
        animator.SetInteger(DalsarexConstantDefine.DalsarexConstant.ANIMATOR_PARAM_CLIMB_STATE, 2);
    }

    //攀爬上升结束
    void FinishClimbUp()
    {
        if (playerController != null)
        {
            playerController.PlayerClimbForward(); //进入攀爬前进速度
        }
        animator.SetInteger(DalsarexConstantDefine.DalsarexConstant.ANIMATOR_PARAM_CLIMB_STATE, 3);
    }

    //攀爬前进结束
    void FinishClimbForward()
    {
        //攀爬成功不会播放这个动画，直接切换了
    }

    #endregion

    //投掷
    void ThrowItem()
    {
        if (playerController != null)
        {
            playerController.ThrowItem();
        }
    }

    //弯道启动
    void StartCurve()
    {
        animator.SetBool(DalsarexConstantDefine.DalsarexConstant.ANIMATOR_PARAM_IS_START_CURVE, false);
    }

    #region act
    //绊倒结束
    void FinishStumble()
    {
        playerController.PlayerRun(); //恢复跑步状态
    }

    //头部动作播放完毕
    void FinishHeadAct()
    {
        //进入默认状态
        playerEmotion.ShowDefaultEmotion();
    }
    #endregion

    //等待站定2结束
    void FinishLanding2()
    {
        playerController.FinishLanding2();
    }
}
