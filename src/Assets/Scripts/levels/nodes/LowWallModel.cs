/*
 * Controls a low wall with one collider and a set of explode pieces. A wall with no wallRenderer
 * assigned skips its start, its frame updates, activation and collider disabling. Otherwise each
 * frame uses DoMarioHit4Wall when explosions are allowed and DoMarioHit if not. ActiveObstacle
 * restores the collider and every explode piece.
 */
using UnityEngine;

public class LowWallModel : ObstacleModelBase {
    public Renderer wallRenderer;
    public Collider collider;
    public GameObject[] explodeGoArr;

    private bool _isCracked = false;

    // Use this for initialization
    void Start () {
        // Without a renderer the wall skips setup, and Update below also returns early every
        // frame.
        if (wallRenderer == null)
            return;

        SingletonBase<ObstacleManager>.getInstance().GetObsSceneMat();
    }
	
	// Update is called once per frame
	void Update () {
        if (wallRenderer == null)
            return;        

        if (GameManager.graphicSetting.canExplode)
        {
            DoMarioHit4Wall();
        }
        else
        {
            DoMarioHit(false);
        }
    }

    void OnCracked()
    {
    }

    public override void InitObstacle()
    {
        HideObstacle();
        // Enabled here without the renderer check, so a reused wall always starts with its
        // collider on.
        collider.enabled = true;
    }

    public override void FinishGenObstacle()
    {
    }

    public override void ShowObstacle()
    {
        gameObject.SetActive(true);
        if (perfectIsOn)
            perfectTrigger.gameObject.SetActive(true);
        if (goodIsOn)
            goodTrigger.gameObject.SetActive(true);
    }

    public override void HideObstacle()
    {
        gameObject.SetActive(false);
        perfectTrigger.gameObject.SetActive(false);
        goodTrigger.gameObject.SetActive(false);
    }

    public override void ActiveObstacle()
    {
        if (wallRenderer == null)
            return;

        collider.enabled = true;
        // Reactivates every explode piece together with the collider.
        for (int i = 0; i < explodeGoArr.Length; i++)
        {
            explodeGoArr[i].SetActive(true);
        }
    }

    public override void DisableCollider()
    {
        if (wallRenderer == null)
            return;

        collider.enabled = false;
    }

    public override void SetLayer4Guide(int layerId)
    {
        // Only the renderer's own object changes layer, not its children or this object.
        wallRenderer.gameObject.layer = layerId;
    }

    public override void MovementFinish()
    {
    }

    public override void MovementReverseFinish()
    {
    }

    public override void DoSoul()
    {
    }

    public override void ResetSoul()
    {
    }
}
