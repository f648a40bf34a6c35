/*
 * Handles item and reward traffic. It reads the item packet, which replaces the player's packet
 * contents, and the reward list, which fires reward events and UI refreshes only while in the
 * homeland. It also requests resource packages when an item is short and buys them, and stores
 * limited-package data. Sends with numeric commands go through MessageUtil.Post. The needed item
 * count from the shortage request is kept in a static field until the package reply arrives.
 */
using System.Collections;
using DalsaRexO;
using MyMeta;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// //物品 对应2000级别
/// </summary>
public static class Message_Item
{
    //存储临时的物品信息
    private static int tempItemNeedNum = 0;

    /// <summary>
    /// 接收物品列表
    /// </summary>
    /// <param name="notify"></param>
    public static void OnItemListRcv(Notification notify)//兔子的物品
    {
        ByteMessage bm = notify.GetBm();
        int counter = bm.readArrLength();

        // The packet is reset before filling, so items absent from this message are removed.
        GameManager._Player.RestItemPacket();
        ItemPacket packet = GameManager._Player.GetItemPacket();

        for (int i = 0; i < counter; i++)
        {
            int itemId = bm.readInt();
            int itemNum = bm.readInt();
            packet.AddItemToPacket(itemId, itemNum);
        }
    }

    /// <summary>
    /// 奖励接受
    /// </summary>
    /// <param name="notify"></param>
    public static void OnRewardListRcv(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        int counter = bm.readArrLength();

        RewardItem[] rewards = new RewardItem[counter];
        for (int i = 0; i < counter; i++)
        {
            int rewardType = bm.readByte();
            rewards[i] = ResourceManager.HanlderRewardContentFromSrv(rewardType, bm);
        }

        // All entries are parsed before this check. Outside the homeland, no reward event fires
        // and no canvas is refreshed.
        if(GameManager.CurrState != GameStateType.Game_Homeland)
        {
            return;
        }
        //统一使用一种测试好的方式
        ResourceManager.ExcuteRewardEvt(rewards);

        //每次都会刷新
        LuaCavManager.OnBGRefresh();

        //刷新储备界面
        LuaCavManager.RefreshCanvas(UIRootType.RabbitNew,0);
        LuaCavManager.RefreshCurrCanvas(0);
    }

    //临时的储备界面

    public static void SendNotEnoughResGetPacket(int itemId, int itemNum = 0)
    {
        // A count of zero or less sends nothing and leaves tempItemNeedNum unchanged.
        if (itemNum <= 0)
            return;
     
        Hashtable des = new Hashtable();
        des.Add("itemId", itemId);
        des.Add("itemNum", itemNum);
        // RcvNotEnoughResGetPacket copies this value into the package's ItemNeedNum. If a second
        // request is sent before the reply, the earlier count is overwritten.
        tempItemNeedNum = itemNum; //临时保存需要的过用于显示
        MessageUtil.Post(2004, des);
    }

    public static void RcvNotEnoughResGetPacket(Notification notify)
    {
        ByteMessage bm = null;
        if(MessageUtil.PackNormalMessage(out bm,notify))
        {
            int pkgId = bm.readInt();
            DataPackage package = SingletonBase<ConfigDataModel>.getInstance().GetPackage(pkgId);
            package.ItemNeedNum = tempItemNeedNum; //把引发的报的数量重新替换掉 
            GameHomeland.Ghl.OnRecommendPackageEnter(package);
        }
        
    }

    public static void SendBuyResPacket(int packId, int num = 0)
    {
        Hashtable des = new Hashtable();
        des.Add("packageId", packId);
        // A negative count is clamped to 0.
        des.Add("itemNum", num <= 0 ? 0 : num);
        MessageUtil.Post(2005, des);
    }

    public static void RcvBuyResPacket(Notification notify)
    {
        ByteMessage bm = null;
        if(MessageUtil.PackNormalMessage(out bm,notify))
        {
            //弹窗提示
            GameManager.RegisterRwdPanel(ExtensionFunction.GetLanguage("package_open"));
            //关掉推荐购买界面
            LuaCavManager.PopCavNode(UIRootType.RecommendPackage);
        }
    }


    //限时礼包相关

    public static void RcvLimitedPackage(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        int packageId  = bm.readInt();
        GameManager._Player.LimitedPackage.packageId = packageId;

        // A package id of 0 ends the read, so no end timestamp follows and the previous
        // endTimeStamp is left as it was.
        if (GameManager._Player.LimitedPackage.packageId == 0) return;

        GameManager._Player.LimitedPackage.endTimeStamp = bm.readLong();
    }
    
    
    public static void TestLimited()
    {
        
    }
}
