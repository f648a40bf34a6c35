/*
 * Credits a player with a "Good" pass when the player's model leaves this trigger, unless the
 * owning obstacle was knocked away by a Mario hit. The owning obstacle model is found on the
 * parent or among the parent's children.
 */
using UnityEngine;

public class GoodTrigger : MonoBehaviour
{
    public ObstacleModelBase modelBase;

    private DataObstaclePrefab obPrefabData;
    
    public GoodTrigger()
    {
    }
    
    // Use this for initialization
    void Start()
    {
        // An assigned modelBase wins. Otherwise the parent is searched first, then the parent's
        // children.
        if (modelBase == null)
        {
            modelBase = transform.parent.GetComponent<ObstacleModelBase>();
            if (modelBase == null)
            {
                modelBase = transform.parent.GetComponentInChildren<ObstacleModelBase>();
            }
        }

        // The pass itself uses modelBase.obPrefabData, not this copy.
        obPrefabData = SingletonBase<ConfigDataModel>.getInstance().GetObstacleEle(modelBase.obstacleType, modelBase.obstacleId);
    }

    void OnTriggerEnter(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
        // Once the obstacle has taken a Mario hit, leaving the trigger no longer awards Good.
        if (modelBase.isMarioHit)
        {
            return;
        }
        
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            PlayerController player = other.transform.parent.GetComponent<PlayerController>();
            if (!player.racePlayerInfo.isStart)
            {
                return;
            }

            if (player.IsHitProtect())
            {
                return;
            }
            
            player.MarkToPassObstacle(modelBase.GetGenerateId(), modelBase.obPrefabData, QTEResult.Good);
        }
    }
}
