/*
 * Sets the showUnlock or showUpgrade trigger on the Animator cached from this object in Awake.
 */
using UnityEngine;

public class SkillEffectDesire : MonoBehaviour 
{

    private Animator ani;

    private void Awake()
    {
        ani = GetComponent<Animator>();
    }

    private void ShowUnlockEffect()
    {
        ani.SetTrigger("showUnlock");
    }

    private void ShowUpgradeEffect()
    {
        ani.SetTrigger("showUpgrade");
    }
}
