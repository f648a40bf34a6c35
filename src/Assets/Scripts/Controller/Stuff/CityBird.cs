/*
 * Drives a decorative bird: when the local player enters its trigger, it plays "Fly", tilts 45
 * degrees and moves 10 units forward over one second. It then snaps back to its starting pose and
 * idles, while _isFlying ignores new entries during the flight.
 */
using UnityEngine;

using DG.Tweening;

public class CityBird : MonoBehaviour
{
    private Vector3 _oldPos;
    private Quaternion _oldRotation;
    
    private bool _isFlying;

    public CityBird()
    {
    }

    // Use this for initialization
    void Start()
    {
        // The pose saved here is what FinishFly restores, so the bird always returns to where it
        // began.
        _oldPos = transform.position;
        _oldRotation = transform.rotation;

        _isFlying = false;
    }
    
    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (_isFlying)
        {
            return;
        }

        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController player = other.gameObject.GetComponent<PlayerController>();
            if (player.isPlayer)
            {
                animation.Play("Fly");
                // The tilt comes before the target is computed, so the flight follows the tilted
                // forward direction.
                transform.Rotate(new Vector3(-45f, 0f, 0f));
                
                Vector3 targetPos = transform.position + transform.forward * 10;

                transform.DOMove(targetPos, 1f, false).SetEase(Ease.Linear).OnComplete(FinishFly);

                _isFlying = true;
            }
        }
    }

    private void FinishFly()
    {
        transform.position = _oldPos;
        transform.rotation = _oldRotation;

        animation.Play("Idle");

        _isFlying = false;
    }

}
