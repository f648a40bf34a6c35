/*
 * Play and Stop as zero and one.
 */
using UnityEngine;


public enum EffectOpType
{
    Play = 0,
    Stop = 1,
}
