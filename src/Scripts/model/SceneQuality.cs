/*
 * Chooses once at Start between two versions of the scene objects: High quality shows animationGo
 * and hides normalGo, and any other level does the reverse. Either field may be left unassigned.
 */
using UnityEngine;

public class SceneQuality : MonoBehaviour {

    //低动画
    public GameObject normalGo;
    //高动画
    public GameObject animationGo;

    void Start () {
        if (GameManager.graphicSetting.sceneQuality == GraphicSetting.SettingLevel.High) {
            if (normalGo != null) {
                normalGo.SetActive(false);
            }
            if (animationGo != null) {
                animationGo.SetActive(true);
            }
        } else {
            if (normalGo != null) {
                normalGo.SetActive(true);
            }
            if (animationGo != null) {
                animationGo.SetActive(false);
            }
        }
	}
}
