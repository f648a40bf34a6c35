/// <summary>
/// 管理一些需要单独字段的信息
/// </summary>
public class PlayerFlagInfo {

  private bool _isFirstRecharge;
  /// <summary>
  /// One-shot flags indexed by PlayerFlagType and sized by Count.
  /// </summary>
  private bool[] flagArr;

  public enum PlayerFlagType {
    CloseMallShowFR=0,
    CloseShopShowFR=1,
    NotEnoughDiamondShowFR=2,

    /// <summary>
    /// Count sizes flagArr, so new flags must go before it with consecutive values.
    /// </summary>
    Count=3
  }

  public PlayerFlagInfo() {
    flagArr=new bool[(int)PlayerFlagType.Count];
  }

  //首次充值
  public bool isFirstRecharge {
    get {
      // Also reports true when the player's first-recharge package id is 0.
      return this._isFirstRecharge||GameManager._Player.FirstRechargePackageId==0;
    }
    set {
      this._isFirstRecharge=value;
    }
  }

  public void CheckFirstRechargeBuy(int packageId) {
    if(packageId==GameManager._Player.FirstRechargePackageId) {
      // Writes through the player's flagInfo, which may not be this instance.
      GameManager._Player.flagInfo.isFirstRecharge=true;
    }
  }

  /// <summary>
  /// Reads three bytes in enum order: mall, shop, then not-enough-diamond.
  /// </summary>
  public void UnpackLoginFirstPayMsg(ByteMessage bm) {
    byte flagValue=bm.readByte();
    flagArr[(int)PlayerFlagType.CloseMallShowFR]=flagValue.ToBool();
    flagValue=bm.readByte();
    flagArr[(int)PlayerFlagType.CloseShopShowFR]=flagValue.ToBool();
    flagValue=bm.readByte();
    flagArr[(int)PlayerFlagType.NotEnoughDiamondShowFR]=flagValue.ToBool();
  }

  /// <summary>
  /// Returns true at most once per set flag and clears it. The review and openPack2 check returns
  /// false without consuming the flag.
  /// </summary>
  public bool CheckFlag(PlayerFlagType type) {
    if(GameManager.IsQuaveLorAppReview()||!GameManager.openPack2) {
      return false;
    }
    if(!flagArr[(int)type]) {
      return false;
    }
    flagArr[(int)type]=false;
    return true;
  }


  public bool CheckFlag(int typeId) {
    return CheckFlag((PlayerFlagType)typeId);
  }


  /// <summary>
  /// Re-arms all three flags so each can fire once more.
  /// </summary>
  public void ResetFirstFlag() {
    flagArr[(int)PlayerFlagType.CloseMallShowFR]=true;
    flagArr[(int)PlayerFlagType.CloseShopShowFR]=true;
    flagArr[(int)PlayerFlagType.NotEnoughDiamondShowFR]=true;
  }



}
