/*
 * Drives the purchase button Animator: buttonType 1 or 2 selects one of two button variants, and
 * the ToDefault trigger returns it.
 */
using UnityEngine;

public class AvPurchaseBtnEffect : AnimatorDesire {


    void ChangeToDiamond() {
        animtor.SetInteger("buttonType", 1);
    }

    void ChangeToTicket() {
        animtor.SetInteger("buttonType", 2);
    }

    void ChangeToDefault() {
        animtor.SetTrigger("ToDefault");
    }
}
