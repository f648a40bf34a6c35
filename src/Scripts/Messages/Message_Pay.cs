/*
 * Drives paid purchases and their server replies. A store entry either plays an ad or goes through
 * SendRMBPayMsg, which can first show a confirmation dialog and, for pack product codes, run a
 * server-side limit check before DoRMBPay hands the purchase to the platform. Order, verification
 * and receipt requests are posted over HttpClient. The receive handlers turn a result byte into
 * success, pending or failure, display granted rewards and call FinishPay. The limit check stores
 * its product code and callback with the request, and OnCheckMonthCardRcv reads them back under
 * the same id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Message_Pay
{
    // 付费 -- 人民币
    public static void SendRMBPayMsgWithDataRmb(DataRMBStore dataRmb)
    {
        // The code "ad" is not a product: it plays a store ad instead of paying. Any other code
        // goes through the paid flow with the entry's amounts, package id and name.
        if (dataRmb.payMoneyCode == "ad")
        {
            BpBridge.getInstance().PlayAd(ADType.StoreDiamond);
        }
        else
        {
            SendRMBPayMsg(dataRmb, dataRmb.payMoneyCode, dataRmb.rmb, dataRmb.diamondReceiveNum, dataRmb.diamondFreeNum, dataRmb.packageId,dataRmb.payName);
        }
    }





    public static void SendRMBPayMsg(DataRMBStore dataRmb, string payMoneyCode, float rmb, int  diamond1 = 0, int diamond2 = 0,int packageId = 0,string payName = "")
    {       
        // For this publisher on the review server, a confirmation dialog is shown first. The
        // purchase starts only from its confirm button, and the return skips the direct path
        // below.
        if (GameManager.publisher == Publisher.QuaveLor&&GameManager.serverType==ServerType.AppReview)
        {
            string strTip = string.Empty;
            // The dialog text is picked by packageId first, then by two exact product codes, and
            // falls back to a plain price-and-name question.
            if (packageId==141)
            {
                strTip = string.Format("是否{0}元购买{1}?\n包含{2}", rmb, payName, "20钻石,20000金币");
            }
            else if (packageId == 142)
            {
                strTip = string.Format("是否{0}元购买{1}?\n包含{2}", rmb, payName, "100钻石");
            }
            else if (packageId == 143)
            {
                strTip = string.Format("是否{0}元购买{1}?\n包含{2}", rmb, payName, "200萝卜,50钻石,5000金币");
            }
            else if (packageId == 144)
            {
                strTip = string.Format("是否{0}元购买{1}?\n包含{2}", rmb, payName, "复活满血和加20秒,60钻石,10000能量");
            }
            else if (packageId == 145)
            {
                strTip = string.Format("是否{0}元购买{1}?\n包含{2}", rmb, payName, "15万金币");
            }
            else if (packageId == 146)
            {
                strTip = string.Format("是否{0}元购买{1}?\n包含{2}", rmb, payName, "220钻石,3万金币");
            }
            else if (payMoneyCode == "com.brivonex.dalsarex3d.dpack1")
            {
                strTip = string.Format("是否{0}元购买{1}?\n{2},重复购买可以叠加的哦", rmb, payName,"立即获得60个钻石,7天每天登录领取10钻石,10萝卜");
            }
            else if (payMoneyCode == "com.brivonex.dalsarex3d.dpack2")
            {
                strTip = string.Format("是否{0}元购买{1}?\n{2},重复购买可以叠加的哦", rmb, payName, "立即获得300个钻石,30天每天登录领取50钻石,10000金币");
            }
            else
            {
                strTip = string.Format("是否{0}元购买{1}?", rmb, payName);
            }
            LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(
            strTip, ExtensionFunction.GetLanguage("btn_buy"), null, () =>
            {
                // Codes starting with the pack prefix are checked with the server first, and
                // DoRMBPay then runs only from the check's callback; other codes pay at once. The
                // tip is popped straight after, without waiting for the check.
                if (payMoneyCode.IndexOf("com.brivonex.dalsarex3d.dpack") == 0)
                {
                    SendCheckMonthCard(payMoneyCode, () =>
                    {
                        DoRMBPay(dataRmb, payMoneyCode, rmb, diamond1, diamond2, packageId);
                    });
                }
                else
                {
                    DoRMBPay(dataRmb, payMoneyCode, rmb, diamond1, diamond2, packageId);
                }
                LuaCavManager.PopCavNode(UIRootType.TipMessage);
            }, null));
            return;
           
        }
        // Same branching as the dialog's confirm action, used when no confirmation is shown.
        if (payMoneyCode.IndexOf("com.brivonex.dalsarex3d.dpack") == 0)
        {
            SendCheckMonthCard(payMoneyCode, () =>
            {
                DoRMBPay(dataRmb, payMoneyCode, rmb,  diamond1, diamond2, packageId);
            });
        }
        else
        {
            DoRMBPay(dataRmb, payMoneyCode, rmb,diamond1, diamond2, packageId);
        }
    }

    private static void DoRMBPay(DataRMBStore dataRmb, string payMoneyCode, float rmb, int diamond1, int diamond2, int packageId)
    {
        // For this publisher, the store's payId and price are passed to QQBP as strings; every
        // other publisher goes through BpBridge.PayOrder with all amounts. The VIP first view is
        // popped right after the purchase starts, not after it completes.
        if (GameManager.publisher==Publisher.QQClient)
        {
            QQBP.QQRMBPurchase(dataRmb.payId.ToString(), rmb.ToString());
        }
        else
        {
            BpBridge.getInstance().PayOrder(dataRmb, payMoneyCode, rmb, diamond1, diamond2, packageId);
        }
        
        LuaCavManager.PopCavNode(UIRootType.VipFirstView);
    }

    static void OnGalleTecPurchase(bool isSuccess)
    {
    }


    // 付费 -- 下单
    public static void SendPayOrderMessage(string productCode, int packageId)
    {
        // Posts a Hashtable over HTTP, where actId carries the command as a string and loginType
        // carries the publisher enum as its int value.
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.PayOrder.ToString());
        ht.Add("userId", GameManager._Player.PlayerId);
        ht.Add("loginType", (int)GameManager.publisher);
        ht.Add("productCode", productCode);
        ht.Add("packageId", packageId);
        SingletonBase<HttpClient>.getInstance().post(ht);
    }

    // 付费 -- 等待支付
    public static void SendPayResultMessage(string orderId)
    {
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.PayResult.ToString());
        ht.Add("userId", GameManager._Player.PlayerId);
        ht.Add("orderId", orderId);
        SingletonBase<HttpClient>.getInstance().post(ht);
    }

    public static void SendPayDSResultMessage(string orderId)
    {
        // Unlike the other senders, this posts a ByteMessage: player id, order id, then the order
        // id's UTF-8 bytes encrypted with the game's key and IV.
        ByteMessage bm = new ByteMessage(CmdConstant.PayDSResult);
        bm.writeString(GameManager._Player.PlayerId);
        bm.writeString(orderId);
        string tmp = Encryption.Encrypt(System.Text.Encoding.UTF8.GetBytes(orderId), GameManager.encKey, GameManager.encIV);
        bm.writeString(tmp);
        SingletonBase<HttpClient>.getInstance().post(bm);
    }

    // 付费 -- YSDK服务器验证
    public static void SendPayYSDKResultMessage(string sdkOpenId, string sdkOpenKey, string sdkPf, string sdkPfKey, int sdkPlatform, string productCode)
    {
        // Forwards the SDK session values and product code; sdkPlatform is sent as an int.
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.PayYSDK.ToString());
        ht.Add("userId", GameManager._Player.PlayerId);
        ht.Add("openid", sdkOpenId);
        ht.Add("openkey", sdkOpenKey);
        ht.Add("pf", sdkPf);
        ht.Add("pfkey", sdkPfKey);
        ht.Add("productCode", productCode);
        ht.Add("sdkPlatform", sdkPlatform);
        SingletonBase<HttpClient>.getInstance().post(ht);
    }

    // 付费 -- SMS服务器验证
    public static void SendPaySMSMessage(string orderId, string productCode)
    {
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.PaySMS.ToString());
        ht.Add("userId", GameManager._Player.PlayerId);
        ht.Add("orderId", orderId);
        ht.Add("productCode", productCode);
        SingletonBase<HttpClient>.getInstance().post(ht);
    }

    // 付费 -- 苹果服务器验证
    public static void SendPayAppStore(string playerId, string orderId, string receipt, string base64Receipt)
    {
        Debug.Log("SendPayAppStore");
        // The user id sent is the playerId argument, not the current player. Both the raw and the
        // base64 receipt are posted.
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.PayApple.ToString());
        ht.Add("userId", playerId);
        ht.Add("orderId", orderId);
        ht.Add("receipt", receipt);
        ht.Add("bas64Receipt", base64Receipt);
        SingletonBase<HttpClient>.getInstance().post(ht);
    }

    //唤起SDK支付
    public static void OnPayOrderRcv(Notification notify)
    {
        ByteMessage bm;
        // On success the reply's order number starts the SDK payment. On failure the loading
        // module is closed.
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            string orderNo = bm.readString();
            BpBridge.getInstance().PaySDK(orderNo);
        }
        else
        {
            GameManager.DynamicWin.CloseLoadingModule();
        }
    }

    // 付费 - 服务器SMS确认返回
    public static void OnPayResultRcv(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        // Result byte: 1 means success, 2 means still in progress, and any other value means
        // failure.
        int autoPayResult = bm.readByte();
        if (autoPayResult == 1)
        {
            // 购买成功
            LuaCavManager.PopCavNode(UIRootType.RecommendPackage);
            LuaCavManager.PopCavNode(UIRootType.FirstRecharge);
            // On success the layout is mail flag, goods id, diamond count and price, then a
            // counted reward list that is shown as a purchase reward.
            byte havemail = bm.readByte();
            int goodsId = bm.readInt();
            int diamondNum = bm.readInt();
            float RmbPrice = bm.readFloat();
            List<RewardItem> rewardItems = new List<RewardItem>();
            int length = bm.readArrLength();
            for (int i = 0; i < length; i++)
            {
                RewardItem rewardItem = new RewardItem(bm);
                rewardItems.Add(rewardItem);
            }
            RewardLocalCollection collection = new RewardLocalCollection(rewardItems.ToArray());
            DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.tip_buy_success);
            if (havemail == 1)
            {
                // A second counted list of mail rewards is present only when the mail flag is 1.
                // The analytics call for this publisher sits in the same branch, so it runs only
                // then.
                List<RewardItem> rewardItem_Mails = new List<RewardItem>();
                length = bm.readArrLength();
                for (int i = 0; i < length; i++)
                {
                    RewardItem rewardItem = new RewardItem(bm);
                    rewardItem_Mails.Add(rewardItem);
                }
                if (rewardItem_Mails.Count > 0)
                {
                    ResourceManager.AddSpecialRwdList(rewardItem_Mails.ToArray());
                }
            
                if (GameManager.publisher == Publisher.QuaveLor)
                {
                    BpBridge.getInstance().DlogPay(goodsId, diamondNum, RmbPrice);
                }
            }
            // FinishPay runs on every success, with or without mail.
            BpBridge.getInstance().FinishPay(goodsId);
        }
        else if (autoPayResult == 2)
        {
            BpBridge.getInstance().DoingPay();
            // 购买进行中
        }
        else
        {
            // 购买失败
            BpBridge.getInstance().FailPayDS(null);
        }
    }

    public static void OnPayDSResultRcv(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        // Same layout as OnPayResultRcv, but there is no pending state: anything other than 1 is
        // reported as failure.
        int autoPayResult = bm.readByte();
        if (autoPayResult == 1)
        {
            LuaCavManager.PopCavNode(UIRootType.RecommendPackage);
            LuaCavManager.PopCavNode(UIRootType.FirstRecharge);
            // 购买成功
            byte havemail = bm.readByte();
            int goodsId = bm.readInt();
            int diamondNum = bm.readInt();
            float RmbPrice = bm.readFloat();
            List<RewardItem> rewardItems = new List<RewardItem>();
            int length = bm.readArrLength();
            for (int i = 0; i < length; i++)
            {
                RewardItem rewardItem = new RewardItem(bm);
                rewardItems.Add(rewardItem);
            }
            RewardLocalCollection collection = new RewardLocalCollection(rewardItems.ToArray());
            DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.tip_buy_success);
            if (havemail == 1)
            {
                List<RewardItem> rewardItem_Mails = new List<RewardItem>();
                length = bm.readArrLength();
                for (int i = 0; i < length; i++)
                {
                    RewardItem rewardItem = new RewardItem(bm);
                    rewardItem_Mails.Add(rewardItem);
                }
                if (rewardItem_Mails.Count > 0)
                {
                    ResourceManager.AddSpecialRwdList(rewardItem_Mails.ToArray());
                }
                if (GameManager.publisher == Publisher.QuaveLor)
                {
                    BpBridge.getInstance().DlogPay(goodsId, diamondNum, RmbPrice);
                }
            }
            BpBridge.getInstance().FinishPay(goodsId);
        }
        else
        {
            // 购买未成功
            BpBridge.getInstance().FailPayDS(null);
        }
    }

    public static void OnPaySMSRcv(Notification notify)
    {
    }

    public static void OnPayAppStoreRcv(Notification notify)
    {
    }

    public static void SendQQPayCheck(string token)
    {
        Hashtable ht = new Hashtable();
        ht.Add("actId", CmdConstant.PayQQ.ToString());
        ht.Add("userId", GameManager._Player.PlayerId);
        ht.Add("token", token);
        // Posts the token to the server; OnQQpayRcv handles the answer.
        SingletonBase<HttpClient>.getInstance().post(ht);
    }

    public static void OnQQpayRcv(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        // Result 1 sets the paid flag, clears waiting and finishes the goods; 2 sets waiting; 0
        // clears waiting. Any other value leaves both flags unchanged.
        int resultId = bm.readByte();
        if (resultId == 1)
        {
            QQBP.QQPayOk = true;
            QQBP.QQPayWait = false;
            int goodId = bm.readInt();
            BpBridge.getInstance().FinishPay(goodId);
            Debug.Log("充值成功!"+ goodId);
        }
        else if (resultId == 2)
        {
            QQBP.QQPayWait = true;
            Debug.Log("充值等待中...!");
        }
        else if (resultId == 0)
        {
            QQBP.QQPayWait = false;
            Debug.Log("充值失败!");
        }
    }

    public static void SendCheckMonthCard(string productCode, UnityAction callback)
    {
        Hashtable ht = new Hashtable();
        ht.Add("actId", "1546");
        ht.Add("userId", GameManager._Player.PlayerId);
        ht.Add("productCode", productCode);
        // actId is sent as the string "1546", while the product code and callback are attached
        // under (short)1546. OnCheckMonthCardRcv reads them back by index, code at 0 and callback
        // at 1, so this array order must stay.
        SingletonBase<HttpClient>.getInstance().post(ht, (short)1546, new object[] { productCode, callback });
    }

    public static void OnCheckMonthCardRcv(Notification notify)
    {
        ByteMessage bm;
        if (!MessageUtil.PackNormalMessage(out bm, notify))
        {
            return;
        }
        // Recovers the product code and purchase callback that SendCheckMonthCard attached.
        object[] paras = SingletonBase<ServerLoadingManager>.getInstance().GetParas(1546) as object[];
        string productCode = (string)paras[0];
        UnityAction callback = (UnityAction)paras[1];
        // The allow flag comes first, then an end time.
        bool flag = bm.readBool();
        int endTime = bm.readInt();

        // When the server allows the purchase, the stored callback runs, which reaches DoRMBPay.
        // Otherwise a limit message is chosen by the code's suffix, and a code ending in none of
        // the three shows nothing.
        if (flag)
        {
            callback.Invoke();
        }
        else
        {
            if (productCode.EndsWith("dpack1"))
            {
                LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg("week_limit"));
            }
            else if (productCode.EndsWith("dpack2"))
            {
                LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg("month_limit"));
            }
            else if (productCode.EndsWith("dpack3"))
            {
                LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg("vipcard_limit"));
            }
        }
    }

    public static void OnPurchaseUpdate(Notification notify)
    {
    }
}
