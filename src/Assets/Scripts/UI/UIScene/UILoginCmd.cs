/*
 * A login canvas that uses the sliding open and close from `CavansTweenBase` unchanged.
 */
using DG.Tweening;
using UnityEngine;

public class UILoginCmd: CavansTweenBase
{

}
