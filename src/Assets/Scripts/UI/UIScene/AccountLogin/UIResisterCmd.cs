/*
 * A canvas that uses the sliding open and close from `CavansTweenBase` unchanged.
 */
using UnityEngine;

public class UIResisterCmd : CavansTweenBase
{

}
