/*
 * Lets a player's sphere trigger pull obstacles onto a given track. SetMagnetInfo sets the radius
 * and track id, and each entering obstacle with canMagnet set to 1 is given that track id. The
 * object must sit under the PlayerController's transform, which Awake reads from the parent.
 */
using UnityEngine;

public class PlayerMagnet : MonoBehaviour
{
    private SphereCollider collider;

    private int trackId;

    private PlayerController _playerController;

    private void Awake()
    {
        collider = GetComponent<SphereCollider>();
        _playerController = base.transform.parent.GetComponent<PlayerController>();
    }

    public void SetMagnetInfo(float radius, int trackId)
    {
        collider.radius = radius;
        this.trackId = trackId;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(DalsarexConstant.TAG_OBSTACLE))
        {
			ObstacleModelBase component = other.GetComponent<ObstacleModelBase>();
            if (component != null && component.obPrefabData.canMagnet == 1)
            {
                // Obstacles this player spawned less than 5 seconds ago are left alone.
                if (component.genPlayerId == _playerController.racePlayerInfo.playerId && Time.time - component.genTime < 5f)
                {
                    return;
                }
                component.SetMegnetTrackId(trackId);
            }
        }
    }
}
