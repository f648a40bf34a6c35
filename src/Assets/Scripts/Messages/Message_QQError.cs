/// <summary>
/// Handles an alert reply. Error byte 1 or 2 shows one of two tip messages, and any other value
/// shows nothing. Then canUpgradeRabbits and canUpgradeCores are each cleared and refilled from a
/// short count followed by that many ints, so after each alert they hold only the latest server
/// lists.
/// </summary>
public static class Message_QQError
{
    public static void OnQQErrorTip(Notification notify)
    {
        ByteMessage _bm;
        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            object _para = ServerLoadingManager.getInstance().GetParas(CmdConstant.ANTIADDICTION_ALERT);
            byte _errorId = _bm.readByte();
            switch (_errorId)
            {
                case 1:
                    LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg("qq_tip_3hours"));
                    break;
                case 2:
                    LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg("qq_tip_5hours"));
                    break;
                default:
                    break;
            }

            GameManager._Player.canUpgradeRabbits.Clear();
            int _rabbitSize = _bm.readShort();
            for (int i = 0; i < _rabbitSize; i++)
            {
                GameManager._Player.canUpgradeRabbits.Add(_bm.readInt());
            }
            GameManager._Player.canUpgradeCores.Clear();
            int _coreSize = _bm.readShort();
            for (int i = 0; i < _coreSize; i++)
            {
                GameManager._Player.canUpgradeCores.Add(_bm.readInt());
            }
        }
    }
}
