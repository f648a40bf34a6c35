// Stand-in for Fast Shadow Receiver's LightProjector (keeps its target; no shadow is drawn here).
using UnityEngine;

namespace FastShadowReceiver
{
    public class LightProjector : MonoBehaviour
    {
        public Transform m_target;
    }
}
