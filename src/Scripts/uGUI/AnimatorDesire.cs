/*
 * Base for UI components that fire the Animator trigger "Play", either at once or after a delay.
 * Subclasses reach the Animator through animtor, which is set in Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AnimatorDesire : MonoBehaviour {

    protected Animator animtor;

    protected virtual void Awake() {
        animtor = GetComponent<Animator>();
    }

    protected virtual void Play() {
        animtor.SetTrigger("Play");
    }

    /// <summary>
    /// A zero delay triggers right away through Play. Otherwise a coroutine waits and then sets the
    /// same trigger directly, without calling the virtual Play.
    /// </summary>
    protected virtual void DelayPlay(float delay) {
        if (delay == 0f) {
            Play();
        } else {
            StartCoroutine(CoroutineDelay(delay));
        }
    }

    IEnumerator CoroutineDelay(float delay) {
        yield return new WaitForSeconds(delay);
        animtor.SetTrigger("Play");
    }
}
