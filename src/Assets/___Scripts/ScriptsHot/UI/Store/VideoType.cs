// The ad kinds BpBridge.isAdReady takes.
public enum VideoType
{
    AD_TYPE_REWARDVIDEO = 1
}
