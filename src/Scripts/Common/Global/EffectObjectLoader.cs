// Plays an effect (prefab iArts/Effect/<EffectLoaderType name>) at a point on the 3D model.
using UnityEngine;

public static class EffectObjectLoader
{
    public static GameObject LoadEffectOnModel(EffectLoaderType type, Vector3 pos)
    {
        Object prefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iArts/Effect", type.ToString());
        if (prefab == null)
            return null;
        // The instance has no parent and is placed in world space. Null comes back when the prefab
        // is missing or not a GameObject.
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null)
            go.transform.position = pos;
        return go;
    }
}
