/*
 * Keeps a guide marker whose only visible part is an effect object: Init, Show and Hide just
 * switch that effect, and SetLayer4Guide moves the whole object hierarchy to the given layer.
 */
using UnityEngine;


public class GuideObsModel : ObstacleModelBase {
    public GameObject effect;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void InitObstacle()
    {
        HideObstacle();
    }

    public override void FinishGenObstacle()
    {
    }

    public override void ShowObstacle()
    {
        effect.SetActive(true);
    }

    public override void HideObstacle()
    {
        effect.SetActive(false);
    }

    public override void ActiveObstacle()
    {
    }

    public override void DisableCollider()
    {
    }

    public override void SetLayer4Guide(int layerId)
    {
        BpUtil.SetLayerRecursively(gameObject, layerId);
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
