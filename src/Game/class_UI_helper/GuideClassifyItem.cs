/*
 * Parses "group_element_part". The second number fills elementIndex and the third fills partIndex,
 * not in field order.
 */
using System;

public struct GuideClassifyItem {
  public int groupId;
  public int partIndex;
  public int elementIndex;
  public GuideClassifyItem(string xml) {
    string[] xmlArr=xml.Split('_');
    this.groupId=int.Parse(xmlArr[0]);
    this.elementIndex=int.Parse(xmlArr[1]);
    this.partIndex=int.Parse(xmlArr[2]);
  }
}
