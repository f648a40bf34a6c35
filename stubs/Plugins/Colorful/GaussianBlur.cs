// Stand-in for Colorful FX's GaussianBlur image effect (nothing is rendered here).
using UnityEngine;

namespace Colorful
{
    /// <summary>
    /// An empty component: none of the blur settings or rendering that Colorful's GaussianBlur has.
    /// </summary>
    public class GaussianBlur : MonoBehaviour
    {
    }
}
