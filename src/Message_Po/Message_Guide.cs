/*
 * Handles the beginner-guide protocol. Pushed guide stages are recorded in lastPushStage and
 * forwarded to RookieGuideManager. Weak-guide completion is posted to the server, and the server's
 * reply sets four GameManager click-choice flags.
 */
using System.Collections;
using DalsaRexO;

public static class Message_Guide
{
    //关于引导协议的部分

    public static int lastPushStage;
    //老新手引导
    public static void SaveGuideStage(int guideStage)
    {
    }

    //推送 新手引导更新
    public static void OnGuideStageRcv(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        int stage = bm.readInt();
        lastPushStage = stage;
        RookieGuideManager.Instance.PushNextGuideStage(stage);
    }

    //弱势引导
    public static void SaveGudieWeaknessStage(int guideStageId)
    {
        Hashtable des = MessageUtil.PackHashMessageBase(CmdConstant.GuideWeaknessComplete);
        des.Add("guideStageId", guideStageId);
        SingletonBase<HttpClient>.getInstance().post(des);
    }

    public static void OnGuideWeaknessRcv(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        // Each flag is true only when its byte is 0; any other byte value gives false.
        GameManager.isfirstClickRabbit = bm.readByte() == 0; // 左右1 =>0 右 1 =>左
        GameManager.isAvClick = bm.readByte() == 0;          //高低 1 => 低 0 => 高
        GameManager.isfirstClickCore = bm.readByte() == 0;   //温度之类
        GameManager.isCoreRightLeft = bm.readByte() == 0;    //右左 1=>右 0=>左
    }
}
