/*
 * Opens and closes a pop-up canvas through the pnl_open bool on an assigned Animator; closing
 * starts a coroutine that polls once per frame until layer 0 settles in Normal.
 */
using UnityEngine;
using System.Collections;

public class PopCanvasAniController : MonoBehaviour
{
    public Animator popCanvasAni;

    public void OpenCanvas()
    {
        // Outside the Normal state, the open trigger is set before the bool; from Normal, only the
        // bool changes.
        if (!popCanvasAni.GetCurrentAnimatorStateInfo(0).IsName("Normal"))
        {
            popCanvasAni.SetTrigger("pnl_open_trigger");
        }
        
        popCanvasAni.SetBool("pnl_open", true);
    }

    public void CloseCanvas()
    {
        popCanvasAni.SetBool("pnl_open", false);
        StartCoroutine(PanelCoseDeleyed(popCanvasAni));
    }

    private IEnumerator PanelCoseDeleyed(Animator ani)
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
