/*
 * Raises the camera leader when the local player enters a board that sits higher than any board it
 * has entered before. The player's boardHeight keeps the highest level reached, so lower boards
 * never pull the camera back down.
 */
using UnityEngine;

public class BoardCamTrigger : MonoBehaviour
{
    public bool isParentBaseHeight;
    public float fixBoardHeight;

    public float fixLeaderPosY = 0.8f;

    private BoxCollider _boxCollider;

    public BoardCamTrigger()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Forces the box collider into trigger mode, so OnTriggerEnter fires even if the prefab's
        // collider is solid.
        _boxCollider = GetComponent<BoxCollider>();
        if (_boxCollider != null)
        {
            _boxCollider.isTrigger = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            string name = other.gameObject.name;
            // The player object's name must contain '_' followed by an integer, or Split or Parse
            // throws before any camera logic runs.
            int playerIndex = int.Parse(name.Split('_')[1]);

            PlayerController player = other.gameObject.GetComponent<PlayerController>();
            if (player.isPlayer)
            {
                Vector3 pos;
                // Either the parent's position or this trigger's own position serves as the
                // board's reference height.
                if (isParentBaseHeight)
                {
                    pos = transform.parent.position;
                }
                else
                {
                    pos = transform.position;
                }
                
                Vector3 localTransformpoint = RaceScene.getInstance().cameraLeaderController.transform.InverseTransformPoint(pos);
                // For example, with pos.y = 3 and fixBoardHeight = 0.5 the level is 3.5. A player
                // at boardHeight 2 gets the leader moved to the local y + 0.8 and boardHeight set
                // to 3.5, and a later board at the same level does nothing.
                if (player.boardHeight < pos.y + fixBoardHeight)
                {
                    RaceScene.getInstance().cameraLeaderController.SetCamLeaderPos(new Vector3(0, localTransformpoint.y + fixLeaderPosY, 0));
                    player.boardHeight = pos.y + fixBoardHeight;
                }
            }
        }
    }
}
