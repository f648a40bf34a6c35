/*
 * Enables or disables every Animator in the assigned array at once, writing enabled only where it
 * differs from the requested value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class UIBgModelOffsetAnimatorTrigger : MonoBehaviour
{
    public Animator[] animators;
	public static UIBgModelOffsetAnimatorTrigger bgInstance;

    void Awake()
    {
    }

    public void TriggerAnimator(bool isEnable)
    {
        foreach (var temp in animators)
        {
            if (temp.enabled != isEnable)
            {
                temp.enabled = isEnable;
            }
        }
    }
   
}
