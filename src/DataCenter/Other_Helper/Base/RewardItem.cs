/*
 * Holds one reward as type, id and count. It can be filled from a ByteMessage (a type byte, then
 * id and count ints), from a "type_id_num" string, or from plain values. The two-argument
 * constructor and the id-only Init set the count to 1.
 */
using System;

/// <summary>
/// 战斗奖励数据结构
/// </summary>
public struct RewardItem {
  public int rewardId;
  public int rewardType;
  public int rewardNum;

  public RewardItem(ByteMessage bm) {
    this.rewardType=bm.readByte();
    this.rewardId=bm.readInt();
    this.rewardNum=bm.readInt();
  }

  public RewardItem(string uiReward) {
    string[] rewardArr=uiReward.Split('_');
    this.rewardType=int.Parse(rewardArr[0]);
    this.rewardId=int.Parse(rewardArr[1]);
    this.rewardNum=int.Parse(rewardArr[2]);
  }

  public RewardItem(int type,int id,int num) {
    this.rewardType=type;
    this.rewardId=id;
    this.rewardNum=num;
  }

  /// <summary>
  /// Arguments come as id then type, which is the reverse of the three-argument constructor.
  /// </summary>
  public RewardItem(int id,int type) {
    this.rewardType=type;
    this.rewardId=id;
    this.rewardNum=1;
  }

  public void Init(BpRewardType type,ByteMessage bm) {
    this.rewardType=(int)type;
    this.rewardId=bm.readInt();
    this.rewardNum=bm.readInt();
  }


  public void Init(BpRewardType type,int id) {
    this.rewardType=(int)type;
    this.rewardId=id;
    this.rewardNum=1;
  }
}
