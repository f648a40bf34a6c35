/// <summary>
/// Pairs a window type with an untyped argument for opening it.
/// </summary>
public struct LinkWndPara {
  public UIRootType wndType;
  public object args;
  public LinkWndPara(UIRootType  wndType,object args) {
    this.wndType=wndType;
    this.args=args;
  }
}
