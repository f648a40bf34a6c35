/*
 * Forwards animation events from the character-creation sequence to the CreatePlayerScene
 * singleton, one scene method per event.
 */
using UnityEngine;

public class AnimationEventSimpleReceiver : MonoBehaviour
{
    #region create
    void AttackShip()
    {
        CreatePlayerScene.getInstance().EffectForkAttackShip();
    }

    void ShowForkEffect()
    {
        CreatePlayerScene.getInstance().EffectFork();
    }

    void FinishAttackShip()
    {
        CreatePlayerScene.getInstance().SendFinishStep0();
    }

    void DevilStartMove()
    {
        CreatePlayerScene.getInstance().PlayDevil();
    }

    void DevilPunch()
    {
        CreatePlayerScene.getInstance().PlayDevilPunch();
    }
    #endregion
}
