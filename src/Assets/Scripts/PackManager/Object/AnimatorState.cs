/*
 * Pairs an animator layer index with a state name.
 */
using UnityEngine;

public class AnimatorState
{
    public int layer;
    public string stateName;

    public AnimatorState(int layer, string stateName)
    {
        this.layer = layer;
        this.stateName = stateName;
    }
}
