// Game delegate missing from the first commit.
public delegate void MallInfoCallbackDel(System.Collections.Generic.List<MallServerInfo> infos);
