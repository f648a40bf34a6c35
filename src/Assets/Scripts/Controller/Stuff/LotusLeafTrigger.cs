/*
 * Plays the parent's Animation each time any racer leaves this trigger.
 */
using UnityEngine;

public class LotusLeafTrigger : MonoBehaviour
{

    private Animation _leafAnimation;

    public LotusLeafTrigger()
    {
    }
    
    // Use this for initialization
    void Start()
    {
        _leafAnimation = transform.parent.GetComponent<Animation>();
    }


    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            _leafAnimation.Play();
        }
    }
}
