/*
 * Shows a widget by setting the isRender bool on the inherited Animator, at once for a zero delay
 * or after a coroutine wait; SetToIdle clears the bool.
 */
using UnityEngine;
using System.Collections;

public class WidgetAnimatorDesire : AnimatorDesire
{
    protected override void DelayPlay(float delay)
    {
        if (delay == 0)
            animtor.SetBool("isRender", true);
        else
        {
            StartCoroutine(CoroutineDelay(delay));
        }
    }

    private IEnumerator CoroutineDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        animtor.SetBool("isRender", true);
    }

    private void SetToIdle()
    {
        animtor.SetBool("isRender", false);
    }
}
