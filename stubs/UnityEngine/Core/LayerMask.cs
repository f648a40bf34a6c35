// Stand-in for the Unity engine: LayerMask with the project's fixed layer table (part of stubs/UnityEngine).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers 0-5, then the user layers the game names (grep NameToLayer).
        static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "Ground", "Platform", "Board", "WallCollider", "Ignore Collider", "NormalObs", "Flares",
            "SceneGo", "GroundCamLeader", "Guide3D", "UI3D", "", "", "", "",
            "", "", "", "", "", "", "", "",
        };

        /// <summary>
        /// Names come from this fixed table, not from the project's layer settings.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(s_Names, layerName);
        }
    }
}
