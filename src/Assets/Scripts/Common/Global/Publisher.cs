// Sent to the server as loginType.
public enum Publisher
{
    NoSDK,
    Mi,
    CM10086,
    QQClient,
    APPSTORE_BP,
    TMGP,
    QuaveLor,
    DreamSky
}
