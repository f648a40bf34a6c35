/*
 * Captures the screen through this object's own camera and writes it as a PNG to SCREENSHOT_FOLDER
 * plus ScreenShot.png. The camera stays off except while a capture runs or the share panel is
 * open. Capture starts a coroutine, and callers learn it has finished by polling isCaptureDone.
 * getInstance returns whichever instance ran Awake last.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CaptureCam : MonoBehaviour
{
    public ShareView RaceShare;
    public RectTransform cavRectTransform;
    public bool isCaptureDone;
    private static CaptureCam instance;

    public static CaptureCam getInstance()
    {
        return CaptureCam.instance;
    }

    private void Awake()
    {
        CaptureCam.instance = this;
        camera.enabled = false;
    }

    public void Capture()
    {
        isCaptureDone = false;
        string mFileName = GlobalConstant.SCREENSHOT_FOLDER + "ScreenShot.png";
        float width = Screen.width;
        float height = Screen.height;
        StartCoroutine(CaptureByCameraCoroutine(camera, new Rect(0, 0, width, height), mFileName));
    }

    private IEnumerator CaptureByCameraCoroutine(Camera mCamera, Rect mRect, string mFileName)
    {
        // Waits until the frame has been drawn before taking over the camera, so the capture comes
        // after this frame's normal rendering.
        yield return new WaitForEndOfFrame();

        mCamera.enabled = true;
        cavRectTransform.localScale = UnityEngine.Vector3.one;
        RenderTexture mRender = new RenderTexture((int)mRect.width, (int)mRect.height, 0);
        mCamera.targetTexture = mRender;
        mCamera.Render();
        // ReadPixels reads from RenderTexture.active, so the target must be active here; both
        // settings are reset before the render texture is destroyed.
        RenderTexture.active = mRender;
        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();
        mCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(mRender);
        byte[] bytes = mTexture.EncodeToPNG();
        Destroy(mTexture);
        // WriteAllBytes overwrites the previous file, so only the latest capture is kept.
        File.WriteAllBytes(mFileName, bytes);
        mCamera.enabled = false;
        cavRectTransform.Visible(false);
        isCaptureDone = true;

    }

    public void OpenRaceSharePanel(string title, string jest)
    {
        camera.enabled = true;
        RaceShare.Visible(true);          
        RaceShare.InitPanel(title, jest);
    }
}
