/*
 * Reward kinds run from None as zero to EndlessKey as 19; dalsarexBadge is pinned at 21, leaving
 * 20 unnamed.
 */
using DG.Tweening; 

public enum BpRewardType
{
    None,
    Gold,
    Diamond,
    Exp,
    ActionPoint,
    Item,
    Equip,
    Avatar,
    Rabbit,
    Carrot,
    StartItem,
    EquipSplit,
    Gift,
    NitroCore,
    EquipStone,
    Energy,
    ExchangeTicket,
    VipShip,
    VirtualReward,
    EndlessKey,
    dalsarexBadge = 21
}
