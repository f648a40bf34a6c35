/*
 * Builds one mall entry from a ByteMessage, where optional blocks are present only when a
 * preceding byte says so, then attaches the config row for mallId. GetBtnType and GetItemState
 * turn the parsed limits and tip into UI states.
 */
using System;

/// <summary>
/// 服务器同步过来的商城物品信息
/// </summary>
public class MallServerInfo {
  public int mallId;
  public MallGoodLimitType limitType;
  public MallGoodTipType tipType;
  public bool longDuration;
  public DateTime discountEndTime=new DateTime();
  public float discount;
  public SpawnBase price=new SpawnBase();


  public int leftLmtNum;
  public int rightLmtNum;
  //商城配置表数据
  public DataShop mallData;

  public MallServerInfo(ByteMessage bm) {
    this.mallId=bm.readInt();
    this.tipType=(MallGoodTipType)bm.readByte();
    // Only a Discount tip carries this block: time left, a server time, the discount float and two
    // price ints. Other tips go straight to the limit byte.
    if(this.tipType==MallGoodTipType.Discount) {
      long timeLeft=bm.readLong();
      this.longDuration=(timeLeft==-1);
      // The server time is synced before GetEndTime converts timeLeft; a timeLeft of -1 marks an
      // unlimited discount.
      GameManager._Timer.SyncServerLongTime(bm.readLong());
      this.discountEndTime=GameManager._Timer.GetEndTime(timeLeft);
      this.discount=bm.readFloat();
      this.price=new SpawnBase(bm.readInt(),bm.readInt());
    }

    this.limitType=(MallGoodLimitType)bm.readByte();
    if(this.limitType!=MallGoodLimitType.None) {
      this.leftLmtNum=bm.readInt();
      this.rightLmtNum=bm.readInt();
    }
    this.mallData=SingletonBase<ConfigDataModel>.getInstance().GetMallInfo(this.mallId);
  }

  public MallBtnStatusType GetBtnType() {
    // A limited item turns inactive once the first count reaches the second, e.g. 3 and 3.
    // Unlimited items never do.
    if(this.leftLmtNum>=this.rightLmtNum&&this.limitType!=MallGoodLimitType.None) {
      return MallBtnStatusType.Inactive;

    }
    if(this.tipType==MallGoodTipType.Discount) {
      return MallBtnStatusType.Discount;
    }
    return MallBtnStatusType.Noraml;

  }

  public MallItemStatusType GetItemState() {
    // The config's special flag takes priority, so a special item is highlighted even when its
    // button is inactive.
    bool isSpecial=this.mallData.shopItemIsSpecial==1;
    if(isSpecial) {
      return MallItemStatusType.HighLight;
    }

    if(this.GetBtnType()==MallBtnStatusType.Inactive) {
      return MallItemStatusType.Inactive;
    }
    return MallItemStatusType.Normal;

  }

}
