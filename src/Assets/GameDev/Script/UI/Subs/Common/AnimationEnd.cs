/*
 * Hides the object by scaling it to zero when OnEnd is called.
 */
using UnityEngine;
public class AnimationEnd : MonoBehaviour
{
    private void OnEnd()
    {
        transform.localScale = Vector3.zero;
    }
}
