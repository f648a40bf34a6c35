/*
 * Sends rabbit upgrade, purchase, race selection, dress and avatar purchase requests. Each send
 * posts a hashtable and stores context in a parameter value, and the matching receive handler
 * reads it back through GetParas by position. Receive handlers sync rabbit data from the reply
 * through MessagePackFactory in a fixed order, because each call consumes its part of the message.
 * They then update local state such as sorting, item spending and the scene model, and refresh the
 * current canvas. onLuaCallback holds the upgrade completion callback only until OnLuaFunc runs
 * it.
 */
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

public static class Message_Rabbit
{
    /// <summary>
    /// Set in OnRabbitUpgradeRcv and cleared by OnLuaFunc straight after, so it never outlives one
    /// reply.
    /// </summary>
    private static System.Action onLuaCallback;

    /// <summary>
    /// isOneKey is sent as a byte, 0 by default. ugrComplete must be a System.Action to be invoked,
    /// because the handler casts it with as.
    /// </summary>
    public static void SendRabbitUpgradeMessage(int rabbitId, byte isOneKey = 0, object ugrComplete = null)
    {
        Hashtable _hashtable = new Hashtable();
        _hashtable.Add("actId", CmdConstant.RabbitUpgrade.ToString());
        _hashtable.Add("userId", GameManager._Player.PlayerId);
        _hashtable.Add("rabbitCode", rabbitId);
        _hashtable.Add("isOneKeyUpgrade", isOneKey);

        RabbitInfo _rbtInfo = GameManager._Player.GetRabbit(rabbitId);
        RabbitSkillItem[] _leftSkill = _rbtInfo.GetTopLayerSkillGrp();
        RabbitSlotItem[] _slotInfo = _rbtInfo.GetSlot();

        // Positions: 0 is the rabbit id, 1 the top-layer skills, 2 the slots and 3 the callback.
        // The receive handler reads index 3.
        object[] _paras = new object[4] { rabbitId, _leftSkill, _slotInfo, ugrComplete };
        HttpClient.getInstance().post(_hashtable, CmdConstant.RabbitUpgrade, _paras);
    }

    public static void OnRabbitUpgradeRcv(Notification notify)
    {
        ByteMessage _bm;

        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            object[] _paras = ServerLoadingManager.getInstance().GetParas(CmdConstant.RabbitUpgrade) as object[];

            int _rabbitId = _bm.readInt();
            RabbitInfo _info = GameManager._Player.GetRabbit(_rabbitId);
            // Level, quality and the layer-0 property are captured before the sync below, because
            // the sync overwrites them.
            int _oldLv = _info.NowLv;
            // This int sits between the rabbit id and the base data in the reply, so it must be
            // read here.
            int _usedNum = _bm.readInt();
            int _oldQuality = _info.Quality;
            BaseProperty _oldProp = _info.GetPropertyAtLayer(0);

            // The order base, level, bless, global must match the reply layout.
            MessagePackFactory.SyncRabbitBase(_info, _bm);
            MessagePackFactory.SyncRabbitLv(_info, _bm);
            MessagePackFactory.SynceRabbitBlessInfo(_bm);
            MessagePackFactory.SyncGlobalInfo(_bm);

            //重新进行排序
            GameManager._Player.SortRabbits();

            //扣除道具逻辑 
            BaseProperty _newProp = _info.GetPropertyAtLayer(0);

            LuaCavManager.RefreshCurrCanvas(0);
            // Only a positive change counts. For example, quality going from 3 to 4 gives a
            // difference of 1 and spends the first evolution cost entry, while an unchanged
            // quality spends nothing.
            bool _isQualityRise = (_info.Quality - _oldQuality) > 0;

            if (_isQualityRise)
            {
                List<SpawnBase> _costItems = _info.GetEvoCost();
                // GetEvoCost is called after the sync, and only its first entry is spent.
                SpawnBase _upgradeCost = _costItems[0];
                GameManager._Player.GetItemPacket().SpendItem(_upgradeCost);
            }


            // The effect plays only when the synced level is higher than the captured one.
            if ((_info.NowLv - _oldLv) > 0)
            {
                EffectObjectLoader.LoadEffectOnModel(EffectLoaderType.Effect_shengjinew, ModelObjectController.Instance.GetModelPos());
            }

            SingletonBase<AudioManager>.GetInstance().Play2DEffect(AudioOriginType.sound_ui_role_electricity_02);

            // The callback is stored and then run at once. OnLuaFunc clears it, so it fires once
            // per reply.
            onLuaCallback = _paras[3] as System.Action;
            OnLuaFunc();

            if (GameManager.publisher == Publisher.QuaveLor)
            {
                // A quality rise logs the new quality, and otherwise the new level is logged.
                if (_isQualityRise)
                {
                    BpBridge.getInstance().DlogCustomEvent("角色操作", "升阶", _info.Quality.ToString(), string.Empty);
                }
                else
                {
                    BpBridge.getInstance().DlogCustomEvent("角色操作", "升级", _info.NowLv.ToString(), string.Empty);
                }
            }
        }
    }

    public static void SendRabbitPurchaseMessage(int rabbitId, SpawnBase purchaseItem, object luaFunc = null)
    {
        Hashtable _hashtable = new Hashtable();
        _hashtable.Add("actId", CmdConstant.RabbutSummon.ToString());
        _hashtable.Add("userId", GameManager._Player.PlayerId);
        _hashtable.Add("rabbitCode", rabbitId);
        // Positions: 0 is the rabbit id, 1 the item used and 2 luaFunc.
        System.Object[] _paras = new object[3] { rabbitId, purchaseItem, luaFunc };

        HttpClient.getInstance().post(_hashtable, CmdConstant.RabbutSummon, _paras);
    }

    public static void OnRabbitPurchaseRcv(Notification notify)
    {
        ByteMessage _bm;

        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            object[] _paras = ServerLoadingManager.getInstance().GetParas(CmdConstant.RabbutSummon) as object[];
            // The rabbit is found by the id that was sent, because the reply is read only by the
            // sync calls below.
            RabbitInfo _rInfo = GameManager._Player.GetRabbit((int)_paras[0]);

            RewardLocalBase _base = ResourceManager.PackRewardBasePara(new RewardItem(_rInfo.Id, (byte)FashionType.Rabbit));
            RewardLocalCollection _newColl = new RewardLocalCollection(_base);
            DalsarexEventController.AddRewardInfoToPlan(_newColl, LanguageConstantType.tip_buy_success);

            SpawnBase _itemUsed = (SpawnBase)_paras[1];

            // Ownership and avatar state are set before the sync, so reply data applied next
            // overrides anything it also carries.
            _rInfo.IsOwn = true;
            _rInfo.IsUnlocked = true;
            _rInfo.ResetAvState();

            MessagePackFactory.SyncRabbitBase(_rInfo, _bm);
            MessagePackFactory.SyncRabbitLv(_rInfo, _bm);
            MessagePackFactory.SynceRabbitBlessInfo(_bm);
            MessagePackFactory.SyncGlobalInfo(_bm);

            //重新进行排序
            GameManager._Player.SortRabbits();


            //对主场景猫咪替换部分
            if (LuaCavManager.type == RabbitOrCoreType.Rabbit)
            {
                MainScene.getInstance().ChangeRabbit4Left(_rInfo.DressAvId);
            }

            ModelObjectController.Instance.TriggerUnlockAction();
            LuaCavManager.RefreshCurrCanvas(0);

            if (GameManager.publisher == Publisher.QuaveLor)
            {
                BpBridge.getInstance().DlogCustomEvent("角色操作", _rInfo.Id.ToString(), "购买", string.Empty);
            }
        }
    }

    public static void SendRabbitGoRaceMessage(int rbtId)
    {
        Hashtable _hashtable = new Hashtable();
        _hashtable.Add("actId", CmdConstant.RabbitGoRace.ToString());
        _hashtable.Add("userId", GameManager._Player.PlayerId);
        _hashtable.Add("rabbitCode", rbtId);

        // The id is boxed as a single object, not an array, and OnRabbitGoRaceRcv unboxes it with
        // an int cast.
        System.Object _para = rbtId;
        HttpClient.getInstance().post(_hashtable, CmdConstant.RabbitGoRace, _para);
    }

    public static void OnRabbitGoRaceRcv(Notification notify)
    {
        ByteMessage _bm;

        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            object _para = ServerLoadingManager.getInstance().GetParas(CmdConstant.RabbitGoRace);
            int rbtId = (int)_para;

            GameManager._Player.SetOnRaceRabbit(rbtId);
            LuaCavManager.RefreshCurrCanvas(0);
            ModelObjectController.Instance.TriggerBuyAvAction();
        }
    }

    /// <summary>
    /// This is a null-safe, one-shot invoke, and the field is cleared whether or not a callback was
    /// set.
    /// </summary>
    static void OnLuaFunc()
    {
        if (onLuaCallback != null)
        {
            onLuaCallback();
        }
        onLuaCallback = null;
    }
    public static void SendRabbitDressMessage(int rId, int aId)
    {
        Hashtable _hashtable = new Hashtable();
        _hashtable.Add("actId", CmdConstant.RabbitDress.ToString());
        _hashtable.Add("userId", GameManager._Player.PlayerId);
        _hashtable.Add("rabbitCode", rId);
        _hashtable.Add("avId", aId);
        // The handler reads index 0 to sync the rabbit and index 1 as the worn avatar.
        System.Object[] _paras = new object[2] { rId, aId };

        HttpClient.getInstance().post(_hashtable, CmdConstant.RabbitDress, _paras);
    }

    public static void OnRabbitDressRcv(Notification notify)
    {
        ByteMessage _bm;

        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            object[] _paras = ServerLoadingManager.getInstance().GetParas(CmdConstant.RabbitDress) as object[];
            int _infoId = (int)_paras[0];

            // SyncRabbitProp returns the rabbit for the given id after applying the reply data,
            // and the sent avatar id is then set as both dressed and current.
            RabbitInfo _info = MessagePackFactory.SyncRabbitProp(_bm, _infoId);
            _info.DressAvId = (int)_paras[1];
            _info.NowAvId = (int)_paras[1];

            LuaCavManager.RefreshCurrCanvas(0);
            MainScene.getInstance().ChangeRabbit4Left(_info.NowAvId);
            ModelObjectController.Instance.TriggerRandomAction();
        }
    }

    /// <summary>
    /// buyType arrives as a double and is truncated to a byte, so 1.9 becomes 1. The same byte goes
    /// into both the request and the parameters.
    /// </summary>
    public static void SendRabbitAvPurchaseMessage(int rId, int aId, double buyType = 0)
    {
        Hashtable _hashtable = new Hashtable();
        _hashtable.Add("actId", CmdConstant.RabbitAvPurchase.ToString());
        _hashtable.Add("userId", GameManager._Player.PlayerId);
        _hashtable.Add("rabbitCode", rId);
        _hashtable.Add("avCode", aId);
        _hashtable.Add("buyType", (byte)buyType);
        System.Object[] _paras = new object[3] { rId, aId, (byte)buyType };

        HttpClient.getInstance().post(_hashtable, CmdConstant.RabbitAvPurchase, _paras);
    }

    public static void OnRabbitAvPurchaseRcv(Notification notify)
    {
        ByteMessage _bm;
        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            object[] _paras = ServerLoadingManager.getInstance().GetParas(CmdConstant.RabbitAvPurchase) as object[];
            RabbitInfo _info = GameManager._Player.GetRabbit((int)_paras[0]);
            int _avId = (int)_paras[1];
            _info.ResetAvState(_avId);

            byte _buyType = (byte)_paras[2];

            RewardLocalBase _base = ResourceManager.PackRewardBasePara(new RewardItem(_avId, (byte)FashionType.Avatar));
            RewardLocalCollection _newColl = new RewardLocalCollection(_base);
            DalsarexEventController.AddRewardInfoToPlan(_newColl, LanguageConstantType.tip_buy_success);

            DataRabbitAvatar _avData = ConfigDataModel.getInstance().GetRabbitAv(_avId);
            // Only a nonzero buyType deducts the avatar's unlockTicketPrice in exchange tickets
            // here, without a balance check.
            if (_buyType == 0)
            {
            }
            else
            {
                ResourceManager.SpendNoCheck(ResType.ExchangeTicket, _avData.unlockTicketPrice);
            }


            // When the flag byte is 1, two ints follow: the avatar id to remove and the ticket
            // amount to add. If the player is currently wearing the removed avatar, the current
            // avatar switches to the purchased one.
            bool _isRepeat = _bm.readByte() == 1;
            if (_isRepeat)
            {
                int toDelete = _bm.readInt();
                int toAdd = _bm.readInt();
                _info.RemoveTimeLimitAv(toDelete);
                GameManager._Player.GainNoCheck(ResType.ExchangeTicket, toAdd);
                GameManager.DynamicWin.ShowTips(ConfigDataModel.getInstance().GetBpWord(LanguageConstantType.tip_repeat_avatar), 2.0f);

                if (_info.NowAvId == toDelete)
                {
                    _info.NowAvId = _avId;
                }
            }

            // The global data starts after the optional repeat fields, so its position depends on
            // the flag byte.
            MessagePackFactory.SyncGlobalInfo(_bm);

            if (GameManager.publisher == Publisher.QuaveLor)
            {
                // The remaining amount logged is the current diamond count minus the avatar
                // price's para value.
                BpBridge.getInstance().DlogBuy(2, _avId, 1, (byte)1, _avData.avPriceItem.para, GameManager._Player.GetDiamond() - _avData.avPriceItem.para, " ");
            }

            ModelObjectController.Instance.TriggerBuyAvAction();
            LuaCavManager.RefreshCurrCanvas(0);
        }
    }
}
