/*
 * Animates a rating star: Awake hides it, and ShowStar pops it in with a bounce after a delay and
 * spawns a star effect under this object, which plays as the scale tween starts.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIStarAction : MonoBehaviour {
    public Image lightStar;
    private GameObject effectGo;

    void Awake() {
        this.HideStar();
    }

    public void ShowStar(float delay) {
        this.lightStar.gameObject.SetActive(true);
        this.lightStar.transform.localScale = Vector3.zero;
        // OnStart fires after the delay, by which point effectGo below has been assigned, so
        // ShowStarEffect finds an instance.
        this.lightStar.transform.DOScale(new Vector3(1f, 1f, 1f), 0.6f).SetEase(Ease.OutBounce).OnStart(this.ShowStarEffect).SetDelay(delay);

        var prefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect", "Effect_ui_star");
        effectGo = Instantiate(prefab) as GameObject;
        effectGo.transform.parent = transform;
        effectGo.transform.localPosition = Vector3.zero;
        effectGo.transform.localRotation = Quaternion.identity;
        effectGo.transform.localScale = Vector3.one;
    }

    public void ShowStarEffect() {
        effectGo.SendMessage("PlayEffect");
    }

    public void HideStar() {
        this.lightStar.gameObject.SetActive(false);
    }
}
