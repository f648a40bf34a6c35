/*
 * Lets a climb trigger report the generate id of the obstacle on its parent, which is looked up
 * once in Start.
 */
using UnityEngine;


public class ClimbTrigger : MonoBehaviour {
    public Transform locClimbPoint;
    public bool isFailPass;

    private ObstacleModelBase _obstacleModel;

    void Start()
    {
        _obstacleModel = transform.parent.GetComponent<ObstacleModelBase>();
    }

    public string GetGenerateId()
    {
        return _obstacleModel.GetGenerateId();
    }
}
