/*
 * Camera follow targets with explicit values zero to five, Default being zero.
 */
using UnityEngine;

public enum CameraFollowType
{
    Default = 0,
    RabbitInfo = 1,
    RabbitLevel = 2,
    EquipMain = 3,
    Main = 4,
    Rank = 5,
}
