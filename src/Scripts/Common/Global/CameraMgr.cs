/*
 * Camera owners; Default aliases WayPoint, so both are zero and the default.
 */
using UnityEngine;
using DG.Tweening;

public enum CamOwner
{
    WayPoint,
    Default = WayPoint,
    BalanceBeam,
    Curve,
    FixedWP,
    FinishLine,
    StartLine,
    Lookback,
    SceneShow,
    SceneFall,
    BossAttack,
}
