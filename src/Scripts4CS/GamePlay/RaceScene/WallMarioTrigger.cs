/*
 * Lets a player in big Mario form smash the obstacle this trigger belongs to. Depending on the
 * graphics setting, it either explodes the obstacle or prepares a hit reaction, then turns off the
 * obstacle's collider and plays the player's hit effect. Most obstacle types are also recorded as
 * passed with a Perfect result.
 */
using UnityEngine;

public class WallMarioTrigger : MonoBehaviour
{
    public ObstacleModelBase modelBase;
	
	void Start()
    {
	    // Without an assigned model, it looks on the parent first and then among the parent's
	    // children.
	    if (modelBase == null)
	    {
	        modelBase = transform.parent.GetComponent<ObstacleModelBase>();
	        if (modelBase == null)
	        {
	            modelBase = transform.parent.GetComponentInChildren<ObstacleModelBase>();
	        }
	    }
	}
	
	void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag (DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            // The tagged collider belongs to the player model, and the PlayerController sits on
            // that model's parent.
            PlayerController plr = other.transform.parent.GetComponent<PlayerController> ();
            if (plr.racePlayerInfo.isBigMario)
            {
                if (GameManager.graphicSetting.canExplode)
                {
                    modelBase.DoMarioHitExplode(2);
                }
                else
                {
                    modelBase.ReadyMarioHit(plr.transform, 2, 0.5f);
                }

                modelBase.DisableCollider();
                plr.PlayerMarioHitEffect(modelBase.transform.position);

                // Obstacle type 13 gets the smash effects but is not marked as passed.
                if (modelBase.obstacleType != 13)
                {
                    plr.MarkToPassObstacle(modelBase.GetGenerateId(), modelBase.obPrefabData, QTEResult.Perfect);
                }
            }
        }
    }
}
