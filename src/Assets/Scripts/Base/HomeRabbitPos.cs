/*
 * Home rabbit positions, with None as zero; matches HomeCamPos name for name and value for value.
 */
using DG.Tweening;

public enum HomeRabbitPos
{
    None = 0,
    Center,
    Left,
    Right,
    Up
}
