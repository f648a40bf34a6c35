// The uGUI vertical gradient effect (CoreTypeIcon), top and bottom colours.
using UnityEngine;
using UnityEngine.UI;

public class Gradient : BaseMeshEffect
{
    /// <summary>
    /// The defaults are white at the top and black at the bottom.
    /// </summary>
    [SerializeField] private Color topColor = Color.white;
    [SerializeField] private Color bottomColor = Color.black;

    public void SetGradient(Color top, Color bottom)
    {
        topColor = top;
        bottomColor = bottom;
    }
}
