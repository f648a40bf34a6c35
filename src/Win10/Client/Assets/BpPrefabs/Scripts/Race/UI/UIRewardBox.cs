using UnityEngine;

/// <summary>
/// Needs an Animation component on the same object with clips named "idle" and "open".
/// </summary>
public class UIRewardBox : MonoBehaviour {
    public GameObject openEffect;

    private Animation animation;

	// Use this for initialization
	void Awake () {
        animation = GetComponent<Animation>();
	}

    void Start() {
        animation.Play("idle");
    }

	// Update is called once per frame
	void Update () {

	}

    public void OpenBox() {
        animation.Play("open");
        if (openEffect != null) {
            openEffect.SendMessage("PlayEffect");
        }
    }
}
