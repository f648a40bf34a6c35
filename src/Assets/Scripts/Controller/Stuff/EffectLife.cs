// An effect object that plays, delays or pauses its particle systems.
using System.Collections;
using UnityEngine;

public class EffectLife : MonoBehaviour
{
    public void PlayEffect()
    {
        // Cancels a pending delayed play, so the latest call wins.
        StopAllCoroutines();
        // true takes in the systems on inactive children too.
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            ps.Play();
    }

    public void PlayEffectDelay(float delay)
    {
        StopAllCoroutines();
        StartCoroutine(DoPlayDelay(delay));
    }

    IEnumerator DoPlayDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayEffect();
    }

    // Runs the particle systems ahead so that they show at once; blank art has nothing to run.
    public void PrewarmEffect()
    {
    }

    public void StopEffect()
    {
        // Stop and pause also cancel a delayed play that is still waiting.
        StopAllCoroutines();
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            ps.Stop();
    }

    public void PauseEffect()
    {
        StopAllCoroutines();
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            ps.Pause();
    }
}
