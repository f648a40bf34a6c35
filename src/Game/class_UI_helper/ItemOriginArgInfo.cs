/// <summary>
/// Parses a source string whose first underscore-separated part is the link type. originArg keeps
/// all text after the first underscore, and non-Url types take one or two further parts as arg1 and
/// arg2, e.g. "3_12_5" gives arg1 12 and arg2 5.
/// </summary>
public struct ItemOriginArgInfo {
  public UISystemLinkType originType;
  public string originArg;
  //type后的第1个参数
  public int arg1;
  //type后的第2个参数
  public int arg2;
  public string argStr1;

  public ItemOriginArgInfo(string itemFrom) {
    this.arg1=0;
    this.arg2=0;
    this.argStr1=string.Empty;
    this.originArg=itemFrom.Substring(itemFrom.IndexOf('_')+1);
    string[] itemFromArr=itemFrom.Split('_');
    this.originType=(UISystemLinkType)int.Parse(itemFromArr[0]);
    switch(this.originType) {
      case UISystemLinkType.Url: {
          break;
        }
      default: {

          if(itemFromArr.Length>2) {
            this.arg1=int.Parse(itemFromArr[1]);
            this.arg2=int.Parse(itemFromArr[2]);
          } else {
            this.arg1=int.Parse(itemFromArr[1]);
          }
          break;
        }
    }
  }

  /// <summary>
  /// Builds "type_arg1_arg2" and hands it to the parser, so arg2 is always read and defaults to 0.
  /// </summary>
  public ItemOriginArgInfo(UISystemLinkType linkType,int arg1,int arg2 = 0) : this(((int)linkType)+"_"+arg1+"_"+arg2) {
  }
}
