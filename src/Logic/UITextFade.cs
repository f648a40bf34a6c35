/*
 * Starts an endless DOTween loop on the Text on this object, fading its alpha to 0.3 over one
 * second and back again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITextFade : MonoBehaviour {

    Text text;

	void Awake () {
        text = GetComponent<Text>();
	}
	
	void Start () {
        text.DOFade(0.3f, 1f).SetLoops(-1, DG.Tweening.LoopType.Yoyo);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
