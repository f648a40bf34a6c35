// Stands in for the game's server: the rookie guide's saves (8001 ClearNewStatus for a new system's unlock effect,
// 8013 GuideWeaknessComplete); the client reads no reply of either.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        partial void RegisterGuide()
        {
            handlers[8001] = ClearNewStatus;
            handlers[8013] = GuideWeaknessComplete;
        }

        // NewStatusManager.PushSystemOpenToSrv: typeNumber entries of messageType<i>; type 5 (a system) carries
        // number5 codes systemCode<k>, whose "new" mark is cleared.
        private List<Packet> ClearNewStatus(Request r)
        {
            Player p = NeedPlayer(r);
            for (int i = 0; i < r.Int("typeNumber"); i++)
            {
                if (r.Int("messageType" + i) != 5)
                    continue;
                for (int k = 0; k < r.Int("number5"); k++)
                    p.GuideSeenSystems.Add(r.Int("systemCode" + k));
            }
            return One(8001, new PacketWriter().Byte(1));
        }

        // Message_Guide.SaveGudieWeaknessStage: the weak guide's step done.
        private List<Packet> GuideWeaknessComplete(Request r)
        {
            NeedPlayer(r).GuideWeakStages.Add(r.Int("guideStageId"));
            return One(8013, new PacketWriter().Byte(1));
        }
    }
}
