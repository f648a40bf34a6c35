/*
 * Fires the FullOutsideGear trigger on the inherited animtor on Awake.
 */
using UnityEngine;
using DG.Tweening;

public class LevelGearEffect : AnimatorDesire 
{
    protected override void Awake()
    {
        base.Awake();
        animtor.SetTrigger("FullOutsideGear");

    }

}
