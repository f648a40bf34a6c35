// Stand-in for Unity Standard Assets' image-effect base (PostEffectsBase, global namespace, pre-Unity-5 shape); nothing is rendered here.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
    protected bool isSupported = true;

    protected void Start()
    {
        CheckResources();
    }

    public virtual bool CheckResources()
    {
        Debug.LogWarning("CheckResources () for " + ToString() + " should be overwritten.");
        return isSupported;
    }

    /// <summary>
    /// Ignores needDepth and always reports support. The Standard Assets version checks whether the
    /// platform supports image effects, render textures and depth textures.
    /// </summary>
    public bool CheckSupport(bool needDepth)
    {
        isSupported = true;
        return true;
    }

    public Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
    {
        if (!s)
        {
            Debug.Log("Missing shader in " + ToString());
            enabled = false;
            return null;
        }
        if (m2Create && m2Create.shader == s) return m2Create;
        return new Material(s);
    }

    public void ReportAutoDisable()
    {
        Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
    }
}
