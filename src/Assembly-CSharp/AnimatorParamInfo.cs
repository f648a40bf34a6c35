/*
 * Captures one moment of animator parameters: one integer climb state and eight flags. They can be
 * carried in a ByteMessage and read back elsewhere. A snapshot is filled either from a live
 * Animator through InitWithAnimator or from a message through InitWithBm. GenBm writes the
 * snapshot out, and ResetData sets every field back to zero or false. The properties only return
 * the stored values, so a snapshot changes only through these four methods.
 */
using UnityEngine;


public class AnimatorParamInfo
{
    private int climbState;
    private bool isThrow;
    private bool isJump2ndEnd;
    private bool isCool1;
    private bool isCool2;
    private bool isStartCurve;
    private bool isJumpFall;
    private bool isEmotion;
    private bool isHit03;

    public int ClimbState
    {
        get
        {
            return climbState;
        }
    }

    public bool IsThrow
    {
        get
        {
            return isThrow;
        }
    }

    public bool IsJump2ndEnd
    {
        get
        {
            return isJump2ndEnd;
        }
    }

    public bool IsCool1
    {
        get
        {
            return isCool1;
        }
    }

    public bool IsCool2
    {
        get
        {
            return isCool2;
        }
    }

    public bool IsStartCurve
    {
        get
        {
            return isStartCurve;
        }
    }

    public bool IsJumpFall
    {
        get
        {
            return isJumpFall;
        }
    }

    public bool IsEmotion
    {
        get
        {
            return isEmotion;
        }
    }

    public bool IsHit03
    {
        get
        {
            return isHit03;
        }
    }


    /// <summary>
    /// Reads each parameter by the name held in DalsarexConstant: GetInteger for the climb state
    /// and GetBool for the flags. The values are copied at call time, so later animator changes
    /// show up only after this is called again.
    /// </summary>
    public void InitWithAnimator(Animator animator)
    {
        this.climbState = animator.GetInteger(DalsarexConstant.ANIMATOR_PARAM_CLIMB_STATE);
        this.isThrow    = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_THROW);
        this.isJump2ndEnd = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_2ND_END);
        this.isCool1    = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_COOL1);
        this.isCool2    = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_COOL2);
        this.isStartCurve = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_START_CURVE);
        this.isJumpFall = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_FALL);
        this.isEmotion  = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_EMOTION);
        this.isHit03    = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_HIT03);
    }


    /// <summary>
    /// Field order here must stay identical to GenBm: one int, then the eight bools in the same
    /// sequence. Adding a field means changing both methods together, or every later value is read
    /// from the wrong position.
    /// </summary>
    public void InitWithBm(ByteMessage bm)
    {
        this.climbState = bm.readInt();
        this.isThrow = bm.readBool();
        this.isJump2ndEnd = bm.readBool();
        this.isCool1 = bm.readBool();
        this.isCool2 = bm.readBool();
        this.isStartCurve = bm.readBool();
        this.isJumpFall = bm.readBool();
        this.isEmotion = bm.readBool();
        this.isHit03 = bm.readBool();
    }

    /// <summary>
    /// Write order is the contract InitWithBm reads back: climb state first, then the flags from
    /// isThrow to isHit03.
    /// </summary>
    public void GenBm(ByteMessage bm)
    {
        bm.writeInt(climbState);
        bm.writeBool(isThrow);
        bm.writeBool(isJump2ndEnd);
        bm.writeBool(isCool1);
        bm.writeBool(isCool2);
        bm.writeBool(isStartCurve);
        bm.writeBool(isJumpFall);
        bm.writeBool(isEmotion);
        bm.writeBool(isHit03);
    }

    /// <summary>
    /// Leaves the same state a newly constructed instance has.
    /// </summary>
    public void ResetData()
    {
        this.climbState = 0;
        this.isThrow = false;
        this.isJump2ndEnd = false;
        this.isCool1 = false;
        this.isCool2 = false;
        this.isStartCurve = false;
        this.isJumpFall = false;
        this.isEmotion = false;
        this.isHit03 = false;
    }
}
