/*
 * Starts the child Animation components in order, one every queDelay seconds, each time the object
 * is enabled.
 */
using UnityEngine;
public class AnimationDelayPlay : MonoBehaviour
{
    private Animation[] animGather;
    public float queDelay;
    private int animLength;
    private int index;

    private Graphics mG;
    private void Awake()
    {
        animGather = GetComponentsInChildren<Animation>();
        animLength = animGather.Length;
    }

    private void OnEnable()
    {
        StartCoroutine(QueueExucte());
        // The first child also starts at once, without waiting for queDelay.
        animGather[0].Play();
    }

    private System.Collections.IEnumerator QueueExucte()
    {
        for (int i = 0; i < animGather.Length; i++)
        {
            yield return new WaitForSeconds(queDelay);
            animGather[i].Play();
        }
    }


    private void Update()
    {

    }
}
