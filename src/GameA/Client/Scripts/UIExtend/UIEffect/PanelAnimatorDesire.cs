/*
 * Drives a panel Animator, the animtor field inherited from AnimatorDesire, through open and
 * closed states using the pnl_open bool and two triggers; closing also starts a coroutine that
 * polls every frame.
 */
using UnityEngine;
using System.Collections;

public class PanelAnimatorDesire : AnimatorDesire 
{
    public void OpenPanel()
    {
        animtor.SetBool("pnl_open", true);
    }
    
	public void ClosePanel()
    {
        animtor.SetBool("pnl_open", false);
        StartCoroutine(PanelCloseDeleyed(animtor));
    }
    
	public void SetToIdle()
    {
        // Fires the close trigger only while layer 0 is outside the Normal state, so calling this
        // on an idle panel leaves no trigger set.
        if (!animtor.GetCurrentAnimatorStateInfo(0).IsName("Normal"))
        {
            animtor.SetTrigger("pnl_close_trigger");
        }
    }
    
	public void SetToCentre()
    {
        if (!animtor.GetCurrentAnimatorStateInfo(0).IsName("Centre"))
        {
            animtor.SetTrigger("pnl_open_trigger");
        }
    }
    
	private IEnumerator PanelCloseDeleyed(Animator ani)
    {
        bool closedStateReached = false;
        bool wantToClose = true;
        while (!closedStateReached && wantToClose)
        {
            if (!ani.IsInTransition(0))
                closedStateReached = ani.GetCurrentAnimatorStateInfo(0).IsName("Normal");
            yield return new WaitForEndOfFrame();
        }
    }
}
