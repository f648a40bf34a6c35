/*
 * Creates a camera effect half a unit in front of Camera.main when particle quality is not Low.
 * ActiveIceCamera shows it for five seconds and ignores calls while it is visible, so only one
 * hide timer runs at a time. On Low the method does nothing.
 */
using UnityEngine;
using System.Collections;

public class Scene_02_1 : MonoBehaviour {

    private GameObject camEffectGo;

    private bool _hasEffect;

    void Awake() {
        if (GameManager.graphicSetting.particleLevel == GraphicSetting.SettingLevel.Low) {
            _hasEffect = false;
        } else {
            _hasEffect = true;
        }

        if (_hasEffect) {
            Object obj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_bingxuecamera", true);
            camEffectGo = Instantiate(obj) as GameObject;
            camEffectGo.transform.parent = Camera.main.transform;
            // The 0.5 local z offset places the effect just ahead of the camera.
            camEffectGo.transform.localPosition = new Vector3(0, 0, 0.5f);
            camEffectGo.transform.localRotation = Quaternion.identity;
            camEffectGo.SetActive(false);
        }
    }

    public void ActiveIceCamera() {
        if (!_hasEffect) {
            return;
        }

        if (!camEffectGo.activeSelf) {
            camEffectGo.SetActive(true);
            StartCoroutine(DeactiveIceCamera());
        }
        
    }

    private IEnumerator DeactiveIceCamera() {
        yield return new WaitForSeconds(5);
        camEffectGo.SetActive(false);
    }
    
}
