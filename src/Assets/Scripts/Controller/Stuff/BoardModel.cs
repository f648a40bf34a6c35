/*
 * Runs a static board obstacle. It shows and hides by activating or deactivating its GameObject,
 * and its collider can be switched on or off. On each frame it runs the base-class Mario-hit
 * check, using the wall variant when the graphics setting allows explosions. InitObstacle leaves
 * the board hidden but with its collider enabled, ready for ShowObstacle.
 */
using UnityEngine;

public class BoardModel : ObstacleModelBase
{
    public Renderer boardRenderer;

    public Collider boardCollider;

    public BoardModel()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Replaces the renderer's material with the scene material supplied by ObstacleManager.
        boardRenderer.material = SingletonBase<ObstacleManager>.getInstance().GetObsSceneMat();
    }

    void Update()
    {
        // The wall-breaking hit is used only when explosions are allowed; otherwise the plain hit
        // check runs.
        if (GameManager.graphicSetting.canExplode)
        {
            DoMarioHit4Wall();
        }
        else
        {
            DoMarioHit(false);
        }
    }

    public override void InitObstacle()
    {
        HideObstacle();
        
        // Falls back to the object's own BoxCollider when none is assigned. ActiveObstacle and
        // DisableCollider repeat this lookup, so any of the three can run first.
        if (boardCollider == null)
        {
            boardCollider = GetComponent<BoxCollider>();
        }
        boardCollider.enabled = true;
    }
    
    public override void FinishGenObstacle()
    {}

    public override void ShowObstacle()
    {
        gameObject.SetActive(true);
    }
    
    public override void HideObstacle()
    {
        gameObject.SetActive(false);
    }
    
    public override void ActiveObstacle()
    {
        if (boardCollider == null)
        {
            boardCollider = GetComponent<BoxCollider>();
        }
        boardCollider.enabled = true;
    }
    
    public override void DisableCollider()
    {
        if (boardCollider == null)
        {
            boardCollider = GetComponent<BoxCollider>();
        }

        boardCollider.enabled = false;
    }
    
    public override void SetLayer4Guide(int layerId) {}
    
    public override void MovementFinish() {}
    
    public override void MovementReverseFinish() {}

    public override void DoSoul() {}
    
    public override void ResetSoul() {}
}
