/*
 * Parses "av_core_action_emotion". The fields and has are set only when there are exactly four
 * parts; otherwise zeros, an empty action and emotionId -1 remain. hasCore and hasAction test
 * against the markers 0 and "0".
 */
using System;

public struct PackageAvActStruct {
  public int avId;
  public int coreId;
  public string actionName;
  public int emotionId;
  public bool has;

  public PackageAvActStruct(string str) {
    has=false;
    this.avId=0;
    this.coreId=0;
    this.actionName=string.Empty;
    this.emotionId=-1;
    if(!string.IsNullOrEmpty(str)) {
      string[] avActArr=str.Split('_');
      if(avActArr.Length==4) {
        has=true;
        this.avId=int.Parse(avActArr[0]);
        this.coreId=int.Parse(avActArr[1]);
        this.actionName=avActArr[2];
        this.emotionId=int.Parse(avActArr[3]);
      }
    }
  }

  public bool hasCore() {
    return this.coreId!=0;
  }

  /// <summary>
  /// With the defaults actionName is empty rather than "0", so this returns true even when has is
  /// false.
  /// </summary>
  public bool hasAction() {
    return this.actionName!="0";
  }
}
