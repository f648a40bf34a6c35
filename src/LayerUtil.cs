using UnityEngine;

public static class LayerUtil
{
    // Moves the object and all its children to the named layer.
    public static void changeLayer(GameObject go, string layerName)
    {
        BpUtil.SetLayerRecursively(go, LayerMask.NameToLayer(layerName));
    }
}
