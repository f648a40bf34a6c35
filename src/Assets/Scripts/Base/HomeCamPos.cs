/*
 * Home camera positions, with None as zero; same names and values as HomeRabbitPos.
 */
using DG.Tweening;

public enum HomeCamPos
{
    None = 0,
    Center ,
    Left ,
    Right,
    Up
}
