/*
 * Makes an image drift along a small looping path while it fades in.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UILoseAction : MonoBehaviour
{

    Image image;
    Vector3 _oldPos;

    void Awake()
    {
        // The Image and starting world position are cached on first use, in Awake or PlayAction,
        // so every replay resets to the same start.
        if(image == null)
        {
            image = this.GetComponent<Image>();
            _oldPos = this.transform.position;
        }
    }

    public void PlayAction()
    {
        if(image == null)
        {
            image = this.GetComponent<Image>();
            _oldPos = this.transform.position;
        }
        Transform trans = this.transform;
        trans.position = _oldPos;        
        trans.DOKill();
        // The path runs from the start through offsets (-0.1,-0.1), (0.1,-0.2) and (0,-0.3) over 2
        // s, then back and forth forever with linear easing.
        Vector3 pos1 = this.transform.position + new Vector3(-0.1f, -0.1f, 0);
        Vector3 pos2 = pos1 + new Vector3(0.2f, -0.1f, 0);
        Vector3 pos3 = pos2 + new Vector3(-0.1f, -0.1f, 0);
        Vector3[] points = new Vector3[] { pos1, pos2, pos3};
        trans.DOPath(points, 2, PathType.CatmullRom, PathMode.Full3D).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear); 

        // Alpha drops to 0 and tweens back to the original colour over 2 s.
        Color tmpColor = image.color;
        image.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 0);
        image.DOColor(tmpColor, 2);
    }
}
