using UnityEngine;

public class Scene_04_1 : MonoBehaviour {

    public AudioSource carSound;

	// Use this for initialization
	void Start () {
    
	}
	
	// Update is called once per frame
	void Update () {
    
	}

    /// <summary>
    /// Plays only with SFX on, starting 1.5 seconds later.
    /// </summary>
    public void PlaySceneSound() {
        if (SingletonBase<AudioManager>.GetInstance().isSFXOn) {
            carSound.PlayDelayed(1.5f);
        }
    }
}
