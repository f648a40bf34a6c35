/*
 * Scales a particle effect hierarchy by one factor. Awake records each child ParticleSystem's
 * start size, plus its renderer's length and velocity scale where a renderer exists, into one flat
 * list. SetParticleScale multiplies those recorded values by ScaleSize and sets a uniform local
 * scale on the transform. Values are read back by position, so GetComponentsInChildren must walk
 * the children in the same order in both places.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScaleParticles : MonoBehaviour 
{
    public float ScaleSize = 1;
    /// <summary>
    /// Flat list with one entry per emitter, or three when it has a renderer, in child order; it is
    /// indexed sequentially, not keyed by emitter.
    /// </summary>
    List<float> initialSizes = new List<float>();

	// Use this for initialization
	void Awake () 
    {
        foreach (ParticleSystem emitter in gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            initialSizes.Add(emitter.startSize);
            ParticleSystemRenderer renderer = emitter.GetComponent<ParticleSystemRenderer>();
            if (renderer)
            {
                initialSizes.Add(renderer.lengthScale);
                initialSizes.Add(renderer.velocityScale);
            }
        }
	}

    void Start()
    {
        SetParticleScale();
    }
    public void SetParticleScale(float scaleSzie)
    { 

        // A repeated value returns without reapplying. Each scale is applied to the Awake
        // baseline, so setting 2 and then 3 gives 3x, not 6x.
        if(ScaleSize == scaleSzie)
        {
               return;
        }
        ScaleSize = scaleSzie;

        SetParticleScale();
    }

    void SetParticleScale()
    {
        gameObject.transform.localScale = new Vector3(ScaleSize, ScaleSize, ScaleSize);
        int i = 0;
        // Running index i advances by one per emitter and by two more per renderer, as in Awake,
        // so the child set and which children have renderers must match Awake's.
        foreach (ParticleSystem emitter in gameObject.GetComponentsInChildren<ParticleSystem>())
        { 
            emitter.startSize = initialSizes[i++] * ScaleSize;
            ParticleSystemRenderer renderer = emitter.GetComponent<ParticleSystemRenderer>();
            if (renderer)
            {
                renderer.lengthScale = initialSizes[i++] * ScaleSize;
                renderer.velocityScale = initialSizes[i++] * ScaleSize;
            }
        }
    }


}
