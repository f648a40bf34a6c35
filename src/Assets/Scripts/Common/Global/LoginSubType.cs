// Numbers as BpBridge.TranslateLoginSubType and PopWin_PlayerDetailView read them (2 WeChat, 3 QQ, 4 Weibo).
public enum LoginSubType
{
    None = 0,
    Device = 1,
    Wechat = 2,
    QQ = 3,
    Qq = QQ,
    Weibo = 4,
    SinaWeibo = Weibo
}
