/*
 * Plays the hydrant's animation and shows the water when the local player enters. Two seconds
 * after each exit by the local player, it hides the water and rewinds the animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FireHydrant : MonoBehaviour
{
    public GameObject water;
    
    private Animation _animation;

    public FireHydrant()
    {
    }
    
    // Use this for initialization
    void Start()
    {
        _animation = GetComponent<Animation>();
    }
    


    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController player = other.gameObject.GetComponent<PlayerController>();
            if (player.isPlayer)
            {
                _animation.Play();
                
                water.SetActive(true);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController player = other.gameObject.GetComponent<PlayerController>();
            if (player.isPlayer)
            {
                // Each exit by the local player starts its own two-second hide.
                StartCoroutine(HideWaterCoroutine());
            }
        }
    }

    private IEnumerator HideWaterCoroutine()
    {
        yield return new WaitForSeconds(2f);
        
        water.SetActive(false);
        // Sampling the clip at time 0 puts the hydrant back to its first animation frame.
        _animation.gameObject.SampleAnimation(_animation.clip, 0);
    }
}
