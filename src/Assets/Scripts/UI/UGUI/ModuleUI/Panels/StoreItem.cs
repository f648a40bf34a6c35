/*
 * Fills one shop entry in one of three ways: SetContent for an item bought with in-game currency,
 * and SetContentDiamond and SetContentBadge for real-money packs of diamonds or badges. Each picks
 * a small icon from the store icon table, sets the big icon, count, price and bonus labels, and
 * rebinds the buy button. The real-money variants share doublePayMoneyCode: a click on a
 * double-reward pack stores its pay code, and the next fill of this item with that same code
 * clears the pack's double flag, so the double badge disappears.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UnityEngine;

[Serializable]
public class StoreItem : UIScriptItem
{
  public Image _buyIcon;       //buy图标
  public Text _buyName;       //buy名称
  public Text _buyNum;       //buy数量
  public Image _bigIcon;    //大图标显示

  public SingleUIResponse _btnBuy;      //购买按钮

  public Image _buyType;       //货币类型
  public Text _buyTypeTxt;   //RMB
  public Text _buyCountTxt;    //数量
  public Text _buyFreeTxt;    //免费
  public GameObject _bonus; //平台赠送
  public Text _bonusCountTxt;

  public GameObject _double; //双倍领取

  /// <summary>
  /// Pay code of the double-reward pack last clicked on this item; it is empty when none is
  /// pending.
  /// </summary>
  private string doublePayMoneyCode = string.Empty ;

  public void SetContent ( DataStore dataStore )
  {
    // storeType counts from 1, so storeType 1 uses the first icon in the table.
    string iconName = GlobalConstant.StoreItemIcon[dataStore.storeType - 1];
    uGUIPlayTool.LoadTextruePrefab ( iconName ,_buyIcon );
    uGUIPlayTool.ToggleVisible ( _buyName ,false);
    uGUIPlayTool.ToggleVisible ( _buyIcon ,true );
    uGUIPlayTool.ToggleVisible ( _buyNum ,true );
    this._buyNum.text = "x" +dataStore.goodInfo.para;
    uGUIPlayTool.LoadTextruePrefab ( dataStore.storeUiIcon ,_bigIcon );

    _btnBuy.ResetEvent ( delegate
    {
      // The purchase request is sent only when the player holds enough of the price resource;
      // otherwise the click does nothing here.
      if ( ResourceManager.HaveEnoughRes ( dataStore.price.id ,dataStore.price.para ) ){
        Message_Game.SendStorePurchase ( dataStore.storeId );
      }
    } ,EventTriggerType.PointerClick );

    uGUIPlayTool.ToggleVisible ( _buyType ,true );
    uGUIPlayTool.ToggleVisible ( _buyTypeTxt ,false);

    this._buyCountTxt.text = dataStore.price.para.ToString ();
    uGUIPlayTool.ToggleVisible ( _buyFreeTxt ,false);
    uGUIPlayTool.ToggleVisible ( _buyCountTxt ,true );
    uGUIPlayTool.ToggleVisible ( _bonus ,false);
    uGUIPlayTool.ToggleVisible ( _double ,false);
  }

  public void SetContentDiamond ( DataRMBStore dataRMBStore ){
    string iconName = GlobalConstant.StoreItemIcon[2];
    uGUIPlayTool.LoadTextruePrefab ( iconName ,_buyIcon );

    _buyName.text = dataRMBStore.payName;
    // Only for the QuaveLor publisher on the app review server, and not on iOS, does the pack's
    // pay name replace the icon and the count.
    bool visible = GameManager.publisher ==Publisher.QuaveLor && GameManager.serverType ==ServerType.AppReview && !GameManager.isIOS;
    uGUIPlayTool.ToggleVisible ( _buyName ,visible);
    uGUIPlayTool.ToggleVisible ( _buyIcon ,!visible);
    uGUIPlayTool.ToggleVisible ( _buyNum ,!visible);

    this._buyNum.text = "x" +dataRMBStore.diamondReceiveNum;
    uGUIPlayTool.LoadTextruePrefab ( dataRMBStore.uiIcon ,_bigIcon );

    _btnBuy.ResetEvent ( delegate
    {
      // Outside the app review server, clicking a double pack records its pay code. The package id
      // is set on GameManager before the pay message is sent.
      if(dataRMBStore.isDouble >0 && GameManager.serverType!=ServerType.AppReview)
      {
        doublePayMoneyCode = dataRMBStore.payMoneyCode;
      }
      SingletonBase<GameManager>.getInstance().PackageId = dataRMBStore.packageId;
      Message_Pay.SendRMBPayMsgWithDataRmb( dataRMBStore);
    } ,EventTriggerType.PointerClick );

    // Example: a pack with isDouble 1 and code "p1" is clicked, storing "p1". When this item is
    // filled again with that pack, isDouble is set to 0 on the data object and the stored code is
    // cleared, so _double is hidden below.
    if(doublePayMoneyCode!=string.Empty && doublePayMoneyCode == dataRMBStore.payMoneyCode)
    {
      dataRMBStore.isDouble = 0;
      doublePayMoneyCode = string.Empty;
    }

    uGUIPlayTool.ToggleVisible ( _buyType ,false);
    uGUIPlayTool.ToggleVisible ( _buyTypeTxt ,true );

    // Real-money prices always show two decimals, so 6 becomes "6.00".
    this._buyCountTxt.text = dataRMBStore.rmb.ToString ("F2");
    uGUIPlayTool.ToggleVisible ( _buyFreeTxt ,false);
    uGUIPlayTool.ToggleVisible ( _buyCountTxt ,true );
    // A pay code of "ad" marks a free pack: the free label replaces the currency label, the price
    // and the count.
    if ( dataRMBStore.payMoneyCode =="ad" ){
      uGUIPlayTool.ToggleVisible ( _buyFreeTxt ,true);
      uGUIPlayTool.ToggleVisible ( _buyTypeTxt ,false);
      uGUIPlayTool.ToggleVisible ( _buyCountTxt ,false);
      uGUIPlayTool.ToggleVisible ( _buyNum ,false);
    }

    this._bonusCountTxt.text = dataRMBStore.diamondFreeNum.ToString ();
    // The bonus label shows only when diamondFreeNum is above 0.
    uGUIPlayTool.ToggleVisible ( _bonus , dataRMBStore.diamondFreeNum >0 );
    // This is computed after the reset above, so a pack cleared there shows no double badge; the
    // app review server never shows it.
    bool isDouble =dataRMBStore.isDouble >0 && !(GameManager.serverType ==ServerType.AppReview);
    uGUIPlayTool.ToggleVisible ( _double ,isDouble);
  }

  public void SetContentBadge ( DataRMBStore dataRMBStore )
  {
    string iconName = GlobalConstant.StoreItemIcon[4];
    uGUIPlayTool.LoadTextruePrefab ( iconName ,_buyIcon );

    _buyName.text = dataRMBStore.payName;
    bool visible = GameManager.publisher ==Publisher.QuaveLor && GameManager.serverType ==ServerType.AppReview && !GameManager.isIOS;
    uGUIPlayTool.ToggleVisible ( _buyName ,visible);
    uGUIPlayTool.ToggleVisible ( _buyIcon ,!visible);
    uGUIPlayTool.ToggleVisible ( _buyNum ,!visible);

    this._buyNum.text = "x" +dataRMBStore.badgeReceiveNum;
    uGUIPlayTool.LoadTextruePrefab ( dataRMBStore.uiIcon ,_bigIcon );

    // Same as the diamond pack, except that no package id is set on GameManager before paying.
    _btnBuy.ResetEvent ( delegate
    {
      if(dataRMBStore.isDouble >0 && GameManager.serverType!=ServerType.AppReview)
      {
        doublePayMoneyCode = dataRMBStore.payMoneyCode;
      }
      Message_Pay.SendRMBPayMsgWithDataRmb (dataRMBStore);
    } ,EventTriggerType.PointerClick );

    if(doublePayMoneyCode!=string.Empty && doublePayMoneyCode == dataRMBStore.payMoneyCode)
    {
      dataRMBStore.isDouble = 0;
      doublePayMoneyCode = string.Empty;
    }

    uGUIPlayTool.ToggleVisible ( _buyType ,false);
    uGUIPlayTool.ToggleVisible ( _buyTypeTxt ,true );

    this._buyCountTxt.text = dataRMBStore.rmb.ToString ("F2");
    uGUIPlayTool.ToggleVisible ( _buyFreeTxt ,false);
    uGUIPlayTool.ToggleVisible ( _buyCountTxt ,true );

    this._bonusCountTxt.text = dataRMBStore.badgeFreeNum.ToString ();
    uGUIPlayTool.ToggleVisible ( _bonus , dataRMBStore.badgeFreeNum >0 );
    bool isDouble =dataRMBStore.isDouble >0 && !(GameManager.serverType ==ServerType.AppReview);
    uGUIPlayTool.ToggleVisible ( _double ,isDouble);
  }
}
