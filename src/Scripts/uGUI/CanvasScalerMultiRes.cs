/*
 * Sets the CanvasScaler to match height on screens wider than its reference aspect and width
 * otherwise. With a 16:9 reference, a 2340x1080 screen (about 2.17) matches height.
 */
using UnityEngine;

public class CanvasScalerMultiRes : MonoBehaviour {

    private Vector2 screenAjust;
    private Vector2 originScreen;

    private UnityEngine.UI.CanvasScaler cScaler;

    private void Awake() {
        SettingResolution();
    }

    /// <summary>
    /// The reference resolution is read from the scaler at Awake, so it must be set on the
    /// component beforehand.
    /// </summary>
    private void SettingResolution() {
        cScaler = this.transform.GetComponent<UnityEngine.UI.CanvasScaler>();
        screenAjust = cScaler.referenceResolution;
        originScreen = new Vector2(Screen.width, Screen.height);

        Vector2 testCase = new Vector2(Screen.width, Screen.height);
        float baseFactor = screenAjust.x / screenAjust.y;
        if (System.Convert.ToSingle(testCase.x) / testCase.y > baseFactor) {
            cScaler.matchWidthOrHeight = 1f;
        } else {
            cScaler.matchWidthOrHeight = 0f;
        }
    }
}
