/// <summary>
/// A callback that takes a list of MallServerInfo entries and returns nothing.
/// </summary>
public delegate void MallInfoCallbackDel(System.Collections.Generic.List<MallServerInfo> infos);
