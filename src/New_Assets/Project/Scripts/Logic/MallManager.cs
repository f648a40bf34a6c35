/*
 * Sends shop requests over the HTTP client and handles the replies. A tab query passes its
 * callback along with the post; the reply handler fetches the callback back from the loading
 * manager under the same command code, decodes the shop entries and calls it. A purchase sends the
 * tab code and shop id, keeping the shop id the same way. On success it refreshes the current
 * canvas and waits for one reward event.
 */
using System.Collections.Generic;

public static class Message_Mall
{
    public static void SendMallTabQuery(int tabType, MallInfoCallbackDel onMallCallback)
    {
        var htpost = MessageUtil.PackHashMessageBase(CmdConstant.MallTabInfo);
        htpost.Add("tabCode", tabType);
        SingletonBase<HttpClient>.getInstance().post(htpost, CmdConstant.MallTabInfo, onMallCallback);
    }

    public static void OnMallTabQuery(Notification notify)
    {
        ByteMessage msg;
        if (MessageUtil.PackNormalMessage(out msg, notify))
        {
            var onMallCallback = SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.MallTabInfo) as MallInfoCallbackDel;
            // Entries are read back to back from one stream, so each MallServerInfo must consume
            // exactly its own bytes; a length of zero passes an empty list.
            short len = msg.readArrLength();
            var ds = new List<MallServerInfo>();
            for (short i = 0; i < len; i++)
            {
                var info = new MallServerInfo(msg);
                ds.Add(info);
            }
            onMallCallback(ds);
        }
    }

    public static void SendMallItemPurchase(int tabType, int shopId)
    {
        var htpost = MessageUtil.PackHashMessageBase(CmdConstant.MallPurchase);
        htpost.Add("tabCode", tabType);
        htpost.Add("shopId", (int)shopId);
        SingletonBase<HttpClient>.getInstance().post(htpost, CmdConstant.MallPurchase, shopId);
    }

    public static void OnMallPurchase(Notification notify)
    {
        ByteMessage msg;
        if (MessageUtil.PackNormalMessage(out msg, notify))
        {
            int shopId = (int)SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.MallPurchase);
            LuaCavManager.RefreshCurrCanvas(0);

            // The handler unregisters itself when it fires, so each successful purchase reports
            // its reward once.
            ResourceManager.ResisterRewardEvt(OnMallItemRewardRcv);
            if (GameManager.publisher == Publisher.QuaveLor)
            {
                var cfg = SingletonBase<ConfigDataModel>.getInstance().GetMallInfo(shopId);
                BpBridge.getInstance().DlogBuy(4, shopId, 1, 1, cfg.priceItem.para, GameManager._Player.GetDiamond() - cfg.priceItem.para, " ");
            }
        }
    }

    static void OnMallItemRewardRcv(RewardLocalCollection collection)
    {
        ResourceManager.UnResisterRewardEvt(OnMallItemRewardRcv);
        DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.tip_get_reward_6);
    }
}
