// What a bought look is; the values are the reward types (BpRewardType) of a RewardItem.
public enum FashionType : byte
{
    /// <summary>
    /// Each value equals its BpRewardType, so the byte casts either way.
    /// </summary>
    Avatar = (byte)BpRewardType.Avatar,
    Rabbit = (byte)BpRewardType.Rabbit,
}
