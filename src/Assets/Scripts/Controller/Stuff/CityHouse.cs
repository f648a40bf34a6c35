/*
 * Opens a house's windows with a bounce and shows the penguin when the local player enters. Two
 * seconds after the local player leaves, the penguin hides and the windows snap back. Only Start
 * clears _isOpened, so the windows open at most once per object.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

public class CityHouse : MonoBehaviour
{
    public Transform leftWindow;
    public Transform rightWindow;

    public GameObject penguin;

    private Quaternion _oldLeftRotation;
    private Quaternion _oldRightRotation;

    private bool _isOpened;
    
    public CityHouse()
    {
    }

    // Use this for initialization
    void Start()
    {
        _isOpened = false;
        penguin.SetActive(false);
        
        // World rotations saved here are the ones Close restores.
        _oldLeftRotation = leftWindow.rotation;
        _oldRightRotation = rightWindow.rotation;
    }

    void OnTriggerEnter(Collider other)
    {
        if (_isOpened)
        {
            return;
        }

        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController player = other.gameObject.GetComponent<PlayerController>();
            if (player.isPlayer)
            {
                penguin.SetActive(true);
                // The two windows turn in opposite directions over half a second.
                leftWindow.DOLocalRotate(new Vector3(90f, 100f, 0f), 0.5f, RotateMode.Fast).SetEase(Ease.OutBounce);
                rightWindow.DOLocalRotate(new Vector3(-90f, -100f, 0f), 0.5f, RotateMode.Fast).SetEase(Ease.OutBounce);

                _isOpened = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController player = other.gameObject.GetComponent<PlayerController>();
            if (player.isPlayer)
            {
                // Each exit by the local player starts its own delayed close.
                StartCoroutine(Close());
            }
        }
    }

    private IEnumerator Close()
    {
        yield return new WaitForSeconds(2f);

        penguin.SetActive(false);
        leftWindow.rotation = _oldLeftRotation;
        rightWindow.rotation = _oldRightRotation;
    }
}
