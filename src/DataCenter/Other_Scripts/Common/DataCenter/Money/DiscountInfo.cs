/*
 * Reads a discount from a ByteMessage in this order: remaining time (long), discount factor
 * (float), then buy type and price (ints). A remaining time of -1 marks longDuration, and the end
 * time is derived by the shared game timer.
 */
using System;

//折扣信息
public class DiscountInfo {
  public bool isDiscount;
  /// <summary>
  /// 如果是最长限制则返回-1，超逾时取消折扣
  /// </summary>
  public long discountTimeLeft;
  public DateTime discountEndTime;
  //10表示1折
  public float discount;
  public int discountBuyType;
  public int discountPrice;
  public bool longDuration;

  public DiscountInfo() {

  }

  public void UnpackMsg(ByteMessage bm) {
    this.discountTimeLeft=bm.readLong();
    this.longDuration=this.discountTimeLeft==-1;
    this.discountEndTime=GameManager._Timer.GetEndTime(this.discountTimeLeft);
    this.discount=bm.readFloat();
    this.discountBuyType=bm.readInt();
    this.discountPrice=bm.readInt();
  }
}
