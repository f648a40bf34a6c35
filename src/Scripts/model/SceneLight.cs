/*
 * Sets up a race scene's shadows from the graphic settings and toggles groups of upper and lower
 * scene objects. DoStart must run once the race scene's player exists, since the light projector
 * path follows that player's transform.
 */
using UnityEngine;

public class SceneLight : MonoBehaviour {

    public Light shadowLight;
    public FastShadowReceiver.LightProjector lightProjector;
    public GameObject projectManager;

    public GameObject[] upperMesh;
    public GameObject[] upperCollider;
    public GameObject[] downCollider;

    /// <summary>
    /// The projector stays off until DoStart picks a shadow mode.
    /// </summary>
    void Awake() {
        lightProjector.gameObject.SetActive(false);
    }

    public void DoStart() {
        // The Project shadow type uses projectManager; any other type uses the light projector
        // aimed at the player.
        if (GameManager.graphicSetting.shadowType == ShadowType.Project) {
            lightProjector.gameObject.SetActive(false);
            projectManager.SetActive(true);
        } else {
            lightProjector.gameObject.SetActive(true);
            lightProjector.m_target = RaceScene.getInstance().GetYourPlayerController().transform;
            projectManager.SetActive(false);
        }

        //按图形设置调整光照阴影开关
        if (GameManager.graphicSetting.isLightShadowOn) {
            // Soft shadows when light shadows are enabled in the settings, none otherwise.
            shadowLight.shadows = LightShadows.Soft;
        } else {
            shadowLight.shadows = LightShadows.None;
        }
    }

    /// <summary>
    /// A null array is skipped; the collider objects stay as they are.
    /// </summary>
    public void HideUpperCollider() {
        if (upperCollider == null) {
            return;
        }
        for (int i = 0; i < upperCollider.Length; i++) {
            upperCollider[i].SetActive(false);
        }
    }

    public void HideDownCollider() {
        if (downCollider == null) {
            return;
        }
        for (int i = 0; i < downCollider.Length; i++) {
            downCollider[i].SetActive(false);
        }
    }

    /// <summary>
    /// Returns without changes if either array is null, so meshes are toggled only when both arrays
    /// exist.
    /// </summary>
    public void HideUpper() {
        if (upperMesh == null || upperCollider == null) {
            return;
        }
        for (int i = 0; i < upperMesh.Length; i++) {
            upperMesh[i].SetActive(false);
        }
        for (int j = 0; j < upperCollider.Length; j++) {
            upperCollider[j].SetActive(false);
        }
    }

    /// <summary>
    /// Mirrors HideUpper, with the same rule that both arrays must exist.
    /// </summary>
    public void ShowUpper() {
        if (upperMesh == null || upperCollider == null) {
            return;
        }
        for (int i = 0; i < upperMesh.Length; i++) {
            upperMesh[i].SetActive(true);
        }
        for (int j = 0; j < upperCollider.Length; j++) {
            upperCollider[j].SetActive(true);
        }
    }
}
