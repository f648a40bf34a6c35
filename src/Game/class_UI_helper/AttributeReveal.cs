/*
 * Turns an attribute id and a raw value into display text. The id divided by 10 picks the
 * attribute, whose name comes from the config data, and the remainder decides whether the value is
 * shown as a percentage. Both constructors run the same steps and differ only in whether the raw
 * value is a float or an int. Values get a leading "+" unless the attribute is in a static
 * exclusion list, which the static constructor builds once.
 */
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// 属性显示
/// </summary>
public struct AttributeReveal {


  public string name;
  public string value;
  public float originValue;
  public bool isPercent;

  /// <summary>
  /// Attributes shown without a "+" prefix; the static constructor fills it with NitroConsume only.
  /// </summary>
  static List<LanguageAttriType> withOutSignAttri;

  public AttributeReveal(int id,float para) {
    ConfigDataModel configData=SingletonBase<ConfigDataModel>.getInstance();
    // Integer division drops the last digit, e.g. id 10023 gives attriType 1002, which maps to
    // Attack. Ids outside the listed cases leave attriName as None.
    int attriType=id/10;
    LanguageAttriType attriName=LanguageAttriType.None;
    switch(attriType) {
      case 1000: {
          attriName=LanguageAttriType.MaxHp;
          break;
        }
      case 1002: {
          attriName=LanguageAttriType.Attack;
          break;
        }
      case 1003: {
          attriName=LanguageAttriType.Accelerate;
          break;
        }
      case 1004: {
          attriName=LanguageAttriType.MaxSpeed;
          break;
        }
      case 1005: {
          attriName=LanguageAttriType.BeginSpd;
          break;
        }
      case 1007: {
          attriName=LanguageAttriType.MaxNitro;
          break;
        }
      case 1012: {
          attriName=LanguageAttriType.JumpHeight;
          break;
        }
      case 1013: {
          attriName=LanguageAttriType.FallSpd;
          break;
        }
      case 1014: {
          attriName=LanguageAttriType.FallSlipSpd;
          break;
        }
      case 1015: {
          attriName=LanguageAttriType.ResultNitro;
          break;
        }
      case 1016: {
          attriName=LanguageAttriType.ItemNitro;
          break;
        }
      case 1017: {
          attriName=LanguageAttriType.GoldAddition;
          break;
        }
      case 1018: {
          attriName=LanguageAttriType.ScoreAddition;
          break;
        }
      case 1019: {
          attriName=LanguageAttriType.ExpAddition;
          break;
        }
      case 1020: {
          attriName=LanguageAttriType.QTESpd;
          break;
        }
      case 1021: {
          attriName=LanguageAttriType.NitroConsume;
          break;
        }
      case 1022: {
          attriName=LanguageAttriType.InitalNitro;
          break;
        }
      case 1023: {
          attriName=LanguageAttriType.NitroSprintAddition;
          break;
        }
      case 1025: {
          attriName=LanguageAttriType.ScoreMutlipe;
          break;
        }
    }
    this.name=configData.GetBpWord(attriName);
    // attriType is the divisor here, so ids below 10 make it zero and the modulo throws
    // DivideByZeroException. For listed ids the result is the last digit: 10023 % 1002 = 3.
    int typeModVal=id%attriType;
    // A suffix of 2 or 3 means a percentage. The raw value is divided by 100, so para 1500 becomes
    // 15, is stored in originValue as 15 and is shown as "15%".
    if(typeModVal==2||typeModVal==3) {
      float convertVal=para/100f;
      this.originValue=convertVal;
      // ToString uses the current culture, so the decimal separator can vary.
      this.value=convertVal.ToString()+"%";
      this.isPercent=true;
    } else {
      this.value=para.ToString();
      this.originValue=para;
      this.isPercent=false;
    }

    // For 1500 on Attack the final text is "+15%", while NitroConsume values get no sign.
    if(!withOutSignAttri.Contains(attriName)) {
      this.value="+"+this.value;
    }
  }

  /// <summary>
  /// Same mapping and formatting as the float overload. int / 100f still gives a fractional result,
  /// e.g. 250 becomes 2.5 and shows as "+2.5%".
  /// </summary>
  public AttributeReveal(int id,int para) {
    ConfigDataModel configData=SingletonBase<ConfigDataModel>.getInstance();
    int attriType=id/10;
    LanguageAttriType attriName=LanguageAttriType.None;
    switch(attriType) {
      case 1000: {
          attriName=LanguageAttriType.MaxHp;
          break;
        }
      case 1002: {
          attriName=LanguageAttriType.Attack;
          break;
        }
      case 1003: {
          attriName=LanguageAttriType.Accelerate;
          break;
        }
      case 1004: {
          attriName=LanguageAttriType.MaxSpeed;
          break;
        }
      case 1005: {
          attriName=LanguageAttriType.BeginSpd;
          break;
        }
      case 1007: {
          attriName=LanguageAttriType.MaxNitro;
          break;
        }
      case 1012: {
          attriName=LanguageAttriType.JumpHeight;
          break;
        }
      case 1013: {
          attriName=LanguageAttriType.FallSpd;
          break;
        }
      case 1014: {
          attriName=LanguageAttriType.FallSlipSpd;
          break;
        }
      case 1015: {
          attriName=LanguageAttriType.ResultNitro;
          break;
        }
      case 1016: {
          attriName=LanguageAttriType.ItemNitro;
          break;
        }
      case 1017: {
          attriName=LanguageAttriType.GoldAddition;
          break;
        }
      case 1018: {
          attriName=LanguageAttriType.ScoreAddition;
          break;
        }
      case 1019: {
          attriName=LanguageAttriType.ExpAddition;
          break;
        }
      case 1020: {
          attriName=LanguageAttriType.QTESpd;
          break;
        }
      case 1021: {
          attriName=LanguageAttriType.NitroConsume;
          break;
        }
      case 1022: {
          attriName=LanguageAttriType.InitalNitro;
          break;
        }
      case 1023: {
          attriName=LanguageAttriType.NitroSprintAddition;
          break;
        }
      case 1025: {
          attriName=LanguageAttriType.ScoreMutlipe;
          break;
        }
    }
    this.name=configData.GetBpWord(attriName);
    int typeModVal=id%attriType;
    if(typeModVal==2||typeModVal==3) {
      float convertVal=para/100f;
      this.originValue=convertVal;
      this.value=convertVal.ToString()+"%";
      this.isPercent=true;
    } else {
      this.value=para.ToString();
      this.originValue=para;
      this.isPercent=false;
    }

    if(!withOutSignAttri.Contains(attriName)) {
      this.value="+"+this.value;
    }
  }


  /// <summary>
  /// Runs once before the type is first used, so withOutSignAttri is ready when either constructor
  /// checks it.
  /// </summary>
  static AttributeReveal() {
    List<LanguageAttriType> attris=new List<LanguageAttriType>();
    attris.Add(LanguageAttriType.NitroConsume);
    withOutSignAttri=attris;
  }

}
