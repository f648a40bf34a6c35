/*
 * Replaces the player's lists of upgradable character ids and core ids from a reply with two
 * sections, each a short count followed by that many ints. A failed reply leaves both lists
 * untouched.
 */
using UnityEngine;

//角色 核心可升级
public static class Message_UpgradePoit
{
    public static void OnUpgradePoit(Notification notify)
    {
        ByteMessage b;
        if (MessageUtil.PackNormalMessage(out b, notify))
        {
            object p = ServerLoadingManager.getInstance().GetParas(CmdConstant.RankList);

            GameManager._Player.canUpgradeRabbits.Clear();
            for (int i = b.readShort(), ilen = 0; ilen < i; ilen++)
            {
                GameManager._Player.canUpgradeRabbits.Add(b.readInt());
            }
            GameManager._Player.canUpgradeCores.Clear();
            for (int i = b.readShort(), ilen = 0; ilen < i; ilen++)
            {
                GameManager._Player.canUpgradeCores.Add(b.readInt());
            }
        }
    }
}
