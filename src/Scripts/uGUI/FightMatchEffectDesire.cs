/*
 * Fills the match screen's player slots with random content and names. SetPlayer3 fills slot 0 and
 * runs on every enable, while SetPlayer1 and SetPlayer2 fill slots 1 and 2.
 */
using UnityEngine;

public class FightMatchEffectDesire : MonoBehaviour {
    
    public UIPlayerIconItem[] items;

    public void SetPlayer1() {
        items[1].SetRandomContent();
        items[1].SetRandomNameTxt();
    }

    public void SetPlayer2() {
        items[2].SetRandomContent();
        items[2].SetRandomNameTxt();
    }

    public void SetPlayer3() {
        items[0].SetRandomContent();
        items[0].SetRandomNameTxt();
    }

    void OnEnable() {
        SetPlayer3();
    }
    
}
