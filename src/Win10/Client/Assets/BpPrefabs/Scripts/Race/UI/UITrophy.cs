using UnityEngine;
using DG.Tweening;

public class UITrophy : MonoBehaviour {
    public GameObject effect;
    // Use this for initialization
    void Start () {
        // The effect appears only after the 0.3 s pop-in finishes.
        effect.SetActive(false);
        transform.localScale = Vector3.zero;
        transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).OnComplete(() => {
            effect.SetActive(true);
        });
    }

    // Update is called once per frame
    void Update () {
	
	}
}
