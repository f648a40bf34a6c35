/*
 * Starting after one second and repeating every two seconds, slides the object 20 units right over
 * one second, then back.
 */
using UnityEngine;
using DG.Tweening;

public class FingerGuideShow : MonoBehaviour {

	void Start () {
        InvokeRepeating("FingerAniShow", 1, 2);
    }

    void FingerAniShow()
    {
        transform.DOKill();
        transform.DOLocalMoveX(transform.localPosition.x+20, 1).OnComplete(()=> {
            transform.DOLocalMoveX(transform.localPosition.x - 20, 1);
        });
    }
}
