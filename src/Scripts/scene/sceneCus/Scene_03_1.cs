/*
 * Holds a fixed set of scene effect objects that Awake hides. Each has its own public entry point
 * that shows it and starts a delayed coroutine to hide it again. The four numbered effects and the
 * two fireflies stay 15 seconds, and the B effects stay 6. A call is ignored while its object is
 * already active, so timers do not stack.
 */
using UnityEngine;
using System.Collections;

public class Scene_03_1 : MonoBehaviour {

    public GameObject effectGo1;
    public GameObject effectGo2;
    public GameObject effectGo3;
    public GameObject effectGo4;

    public GameObject effectBGO2;
    public GameObject effectBGO4;
    public GameObject effectBGO5;
    public GameObject effectBGO6;

    public GameObject effectFireFlyGo1;
    public GameObject effectFireFlyGo2;

    /// <summary>
    /// effectGo1 to effectGo4 are used without null checks and must be assigned; the B and firefly
    /// objects are checked only here.
    /// </summary>
    void Awake() {
        effectGo1.SetActive(false);
        effectGo2.SetActive(false);
        effectGo3.SetActive(false);
        effectGo4.SetActive(false);

        if (effectBGO2 != null) {
            effectBGO2.SetActive(false);
        }
        if (effectBGO4 != null) {
            effectBGO4.SetActive(false);
        }
        if (effectBGO5 != null) {
            effectBGO5.SetActive(false);
        }
        if (effectBGO6 != null) {
            effectBGO6.SetActive(false);
        }

        if (effectFireFlyGo1 != null) {
            effectFireFlyGo1.SetActive(false);
        }
        if (effectFireFlyGo2 != null) {
            effectFireFlyGo2.SetActive(false);
        }
    }

    public void ActiveEffect1() {
        if (!effectGo1.activeSelf) {
            effectGo1.SetActive(true);
            StartCoroutine(DoHideEffect(effectGo1));
        }
    }

    public void ActiveEffect2() {
        if (!effectGo2.activeSelf) {
            effectGo2.SetActive(true);
            StartCoroutine(DoHideEffect(effectGo2));
        }
    }

    public void ActiveEffect3() {
        if (!effectGo3.activeSelf) {
            effectGo3.SetActive(true);
            StartCoroutine(DoHideEffect(effectGo3));
        }
    }

    public void ActiveEffect4() {
        if (!effectGo4.activeSelf) {
            effectGo4.SetActive(true);
            StartCoroutine(DoHideEffect(effectGo4));
        }
    }

    public void ActiveEffectB2() {
        if (!effectBGO2.activeSelf) {
            effectBGO2.SetActive(true);
            StartCoroutine(DoHideEffect(effectBGO2, 6f));
        }
    }

    public void ActiveEffectB4() {
        if (!effectBGO4.activeSelf) {
            effectBGO4.SetActive(true);
            StartCoroutine(DoHideEffect(effectBGO4, 6f));
        }
    }

    public void ActiveEffectB5() {
        if (!effectBGO5.activeSelf) {
            effectBGO5.SetActive(true);
            StartCoroutine(DoHideEffect(effectBGO5, 6f));
        }
    }

    public void ActiveEffectB6() {
        if (!effectBGO6.activeSelf) {
            effectBGO6.SetActive(true);
            StartCoroutine(DoHideEffect(effectBGO6, 6f));
        }
    }

    /// <summary>
    /// The two fireflies are checked separately, so one that is already showing does not block the
    /// other.
    /// </summary>
    public void ActiveEffectFireFly() {
        if (!effectFireFlyGo1.activeSelf) {
            effectFireFlyGo1.SetActive(true);
            StartCoroutine(DoHideEffect(effectFireFlyGo1));
        }
        if (!effectFireFlyGo2.activeSelf) {
            effectFireFlyGo2.SetActive(true);
            StartCoroutine(DoHideEffect(effectFireFlyGo2));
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
