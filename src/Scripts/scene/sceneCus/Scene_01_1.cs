/*
 * Adds quality-gated effects to one race scene. On any particle level but Low, it creates a
 * camera-attached effect. InitWindEffect may add a wind effect under the camera leader, which a
 * coroutine switches on and off at random intervals while racing. The public methods are entry
 * points that show the rainbow child, toggle the camera effect and flash the fish effect for six
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class Scene_01_1 : MonoBehaviour {

    public GameObject effectFishGo;

    private Transform rainbow;

    private GameObject camEffectGo;

    private GameObject windEffect;

    private bool _hasEffect;

    void Awake() {
        // Found by child name once in Awake; ActiveRainbow depends on it being present.
        rainbow = transform.FindChild("LT_obj_rainbow_GD");

        if (GameManager.graphicSetting.particleLevel == GraphicSetting.SettingLevel.Low) {
            _hasEffect = false;
        } else {
            _hasEffect = true;
        }

        if (_hasEffect) {
            Object obj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/Effect_shamocameraNEW", true);
            camEffectGo = Instantiate(obj) as GameObject;
            // Parented under Camera.main with zero local offset so it follows the camera; it
            // starts hidden.
            camEffectGo.transform.parent = Camera.main.transform;
            camEffectGo.transform.localPosition = Vector3.zero;
            camEffectGo.transform.localRotation = Quaternion.identity;
            camEffectGo.SetActive(false);
        }

        //闪电
        if (effectFishGo != null) {
            effectFishGo.SetActive(false);
        }
    }

    public void InitWindEffect() {
        // The wind effect is built only for scene resource id 100 and only when effects are
        // allowed.
        if (RaceScene.getInstance().sceneResId == 100 && _hasEffect) {
            Object obj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect/LT_Effect_shamoCJ", true);
            windEffect = Instantiate(obj) as GameObject;
            windEffect.transform.parent = RaceScene.getInstance().cameraLeaderController.transform;
            windEffect.transform.localPosition = Vector3.zero;
            windEffect.transform.localRotation = Quaternion.identity;
            windEffect.transform.localScale = Vector3.one;
            windEffect.SetActive(false);
            StartCoroutine(DoWindEffect());
        }
        //关卡切换
        RaceScene.getInstance().cameraController.sceneCamEffect = camEffectGo;
    }

    /// <summary>
    /// Runs for as long as the coroutine lives. Outside Racing it polls every 2 s. While racing,
    /// the integer Random.Range excludes its max, so the effect waits 10 to 19 s before showing and
    /// 3 to 9 s before hiding.
    /// </summary>
    private IEnumerator DoWindEffect() {
        while (true) {
            if (SingletonBase<RaceManager>.getInstance().raceInfo.raceState != RaceState.Racing) {
                yield return new WaitForSeconds(2f);
            } else {
                if (!windEffect.activeSelf) {
                    float timeGap = Random.Range(10, 20);
                    yield return new WaitForSeconds(timeGap);
                    windEffect.SetActive(true);
                } else {
                    float timeGap = Random.Range(3, 10);
                    yield return new WaitForSeconds(timeGap);
                    windEffect.SetActive(false);
                }
            }
        }
    }

    public void ActiveRainbow() {
        rainbow.gameObject.SetActive(true);
    }

    public void ActiveSandCamera() {
        if (!_hasEffect) {
            return;
        }
        // Each call flips the current state.
        if (camEffectGo.activeSelf) {
            camEffectGo.SetActive(false);
        } else {
            camEffectGo.SetActive(true);
        }
    }

    public void ActiveStone() {}

    public void ShowStoneEffect() {}

    /// <summary>
    /// Calls while the fish effect is visible are ignored, so only one hide timer runs per showing.
    /// </summary>
    public void ActiveEffectFish() {
        if (!effectFishGo.activeSelf) {
            effectFishGo.SetActive(true);
            StartCoroutine(DoHideEffect(effectFishGo, 6f));
        }
        
    }

    /// <summary>
    /// Defaults to 15 s when no delay is passed.
    /// </summary>
    private IEnumerator DoHideEffect(GameObject effectGo, float delay = 15) {
        yield return new WaitForSeconds(delay);
        effectGo.SetActive(false);
    }
}
