// Stand-in for NGUI's RealTime helper: time that ignores Time.timeScale.
using UnityEngine;

public class RealTime : MonoBehaviour
{
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
