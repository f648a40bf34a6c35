/*
 * Controls a tall wall obstacle whose colliders are all switched together. Each frame it uses
 * DoMarioHit4Wall when the graphics setting allows explosions and plain DoMarioHit otherwise. Init
 * hides the wall and turns every collider back on. ActiveObstacle re-enables the colliders and
 * DisableCollider turns them all off.
 */
using UnityEngine;

public class HighWallModel : ObstacleModelBase {
    public Renderer wallRenderer;
    public Collider[] colliderArr;
    public GameObject[] explodeGoArr;

    private bool _isCracked = false;

    // Use this for initialization
    void Start () {
        SingletonBase<ObstacleManager>.getInstance().GetObsSceneMat();
    }
	
	// Update is called once per frame
	void Update () {
        // The setting is read every frame, so a graphics change applies on the next Update.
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
        _isCracked = true;
    }

    public override void InitObstacle()
    {
        HideObstacle();
        // Re-enables colliders that an earlier DisableCollider may have switched off, so a reused
        // wall starts solid.
        for (int i = 0; i < colliderArr.Length; i++)
        {
            colliderArr[i].enabled = true;
        }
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
        for (int i = 0; i < colliderArr.Length; i++)
        {
            colliderArr[i].enabled = true;
        }
    }

    public override void DisableCollider()
    {
        for (int i = 0; i < colliderArr.Length; i++)
        {
            colliderArr[i].enabled = false;
        }
    }

    public override void SetLayer4Guide(int layerId)
    {
        return;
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

    public void DisposeHighClimbResult(HurdleCrossAction action)
    {
        if (action == HurdleCrossAction.ClimbAction)
        {
        }
        else if (action == HurdleCrossAction.StumbleAction)
        {
        }

        return;
    }
}
