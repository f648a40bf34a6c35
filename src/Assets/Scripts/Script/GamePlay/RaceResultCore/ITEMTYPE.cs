// RewardItem.rewardType codes of what a treasure race collected (the BpRewardType numbers the server sends).
public static class ITEMTYPE
{
    public const int ItemTyp_Money = (int)BpRewardType.Gold;
    public const int ItemTyp_Energy = (int)BpRewardType.Energy;
    public const int ItemTyp_TreasureBox = (int)BpRewardType.Item;
}
