/*
 * Letterboxes the UI on screens narrower than 16:9 by moving black top and bottom bars inward; on
 * wider screens the whole object is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlackBarWin : MonoBehaviour {


    public Image topBar;
    public Image bottomBar;

	void Start () {
        // The ratio is truncated to two decimals: 1920x1080 gives 1.77, which is not below the
        // standard, so no bars appear, while 1280x800 gives 1.6 and shows them.
        float screenProp = (float)Screen.width / (float)Screen.height;
        int propInt = (int)(screenProp * 100);
        screenProp = propInt * 1.0f / 100;

        float standardProp = 1.77f;
        if (screenProp < standardProp) {//考虑到Landscape/Potrait切换
            // Each bar moves by half the screen height not covered by the scaled camera height.
            // With camScaleHeight 0.9 and height 800, that is (800 - 720) / 2 = 40, and the scale
            // factor of 1 leaves it unchanged.
            float nowCameraHeight = GameManager.camScaleHeight * Screen.height;
            float verticalOutOfScreen = (Screen.height - nowCameraHeight) / 2;

            CanvasScaler _scaler = GetComponent<CanvasScaler>();
            _scaler.scaleFactor = 1f;//直接按照canvasScaler的默认参数 1280*720
            verticalOutOfScreen /= _scaler.scaleFactor;

            Vector2 tempPos = topBar.rectTransform.anchoredPosition;
            tempPos.y = -verticalOutOfScreen;
            topBar.rectTransform.anchoredPosition = tempPos;

            tempPos.y = verticalOutOfScreen;
            bottomBar.rectTransform.anchoredPosition = tempPos;

            topBar.color = Color.black;
            bottomBar.color = Color.black;
        } else {
            gameObject.SetActive(false);
        }
	}
}
