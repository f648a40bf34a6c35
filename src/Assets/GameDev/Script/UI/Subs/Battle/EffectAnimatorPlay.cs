/*
 * Plays each child Animator's excute state in turn in an endless loop while enabled, waiting for
 * that animator's exeDuration float before moving on. index survives disabling, so playback
 * resumes where it stopped, and on disable every child is moved to x = -1000.
 */
using UnityEngine;
public class EffectAnimatorPlay : MonoBehaviour
{
    Animator[] animGather;
    private int animLength;
    private int index;

    private void Awake()
    {
        animGather = GetComponentsInChildren<Animator>();
        animLength = animGather.Length;
    }
    private void OnEnable()
    {
        StartCoroutine(QueueExucte());
    }


    private void OnDisable()
    {
        for (int i = 0; i < animLength; i++)
        {
            animGather[i].transform.position = new Vector3(-1000, 0, 0);
        }
    }

    private System.Collections.IEnumerator QueueExucte()
    {
        // Wraps back to the first animator after the last one.
        if (index > animLength - 1)
        {
            index = 0;
        }
        animGather[index].Play("Base Layer.excute");
        yield return new WaitForSeconds(animGather[index].GetFloat("exeDuration"));
        index++;
        StartCoroutine(QueueExucte());
    }
}
