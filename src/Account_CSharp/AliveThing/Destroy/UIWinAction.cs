/*
 * Moves the attached image back and forth along a looping curved path while fading it in from
 * fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIWinAction : MonoBehaviour {

    private Image image;

	// Use this for initialization
	void Start () {
        image = GetComponent<Image>();
	}

    // Update is called once per frame
    void Update() {

    }

    void PlayAction()
    {
        if (image == null)
        {
            // Fetched here too, so the method works if it is called before Start has run.
            image = GetComponent<Image>();
        }

        Transform thisTrans = this.transform;

        Sequence sq = DOTween.Sequence();


        // From position (0,0,0) the path points are (-0.1,-0.1), (0.1,-0.2) and (0,-0.3). The
        // tween runs two seconds each way with a linear ease and loops forever.
        Vector3 pos1 = this.transform.position + new Vector3(-0.1f, -0.1f, 0);
        Vector3 pos2 = pos1 + new Vector3(0.2f, -0.1f, 0);
        Vector3 pos3 = pos2 + new Vector3(-0.1f, -0.1f, 0);
        

        Vector3[] moveValue = new Vector3[] { pos1, pos2, pos3 };
        thisTrans.DOPath(moveValue, 2f, PathType.CatmullRom).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

        Color c = image.color;
        // The original colour is stored so the fade ends at it; alpha starts at 0.
        image.color = new Color(c.r, c.g, c.b, 0);
        image.DOColor(c, 2f);
    }
}
