// Stands in for the game's server: the race HUD's commands: the restart (3014) of the pause panel and the result page,
// the respawn offer after a fall or a timeout (3025, 3034 in 3v3), and the respawn prices a level race starts with
// (Commands.Level.cs's 3001).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        partial void RegisterHud()
        {
            handlers[3014] = LevelRestart;
            handlers[3025] = LevelPVERespawn;
            handlers[3034] = GVGRespawn;
        }

        // FillRaceData's tail for a level: b ad respawn (the ad stand-in has none), i32 x2 the respawn prices (little,
        // more) of the seed's levelRespawn, -1 (no respawn: the result goes at once) for a level without them.
        private void HudRespawnOffer(Player p, int levelId, PacketWriter w)
        {
            List<int> costs;
            p.RespawnCosts = world.Seed.levelRespawn.TryGetValue(levelId.ToString(), out costs) ? costs.ToArray() : new[] { -1, -1 };
            w.Bool(false).Int(p.RespawnCosts[0]).Int(p.RespawnCosts[1]);
        }

        // Message_Level.OnLevelRestartRcv: the level's stamina and a challenge again, a new race of the same racers (the
        // client keeps the level entry's reply): i32 raceId, b no new racer data. Too little stamina: 10035.
        private List<Packet> LevelRestart(Request r)
        {
            Player p = NeedPlayer(r);
            int levelId = r.Int("levelId");
            LevelState ls;
            if (p.RaceLevel != levelId || !p.Levels.TryGetValue(levelId, out ls))
                throw new BadRequest();
            long now = World.NowMs(), remain;
            int stamina = world.Stamina(p, now, out remain);
            if (stamina < world.Seed.levelStamina || ls.ChallengesUsed >= world.Seed.levelChallenges)
                return One(3014, new PacketWriter().Byte(0).Int(10035));
            LevelSpendStamina(p, stamina - world.Seed.levelStamina, now);
            ls.ChallengesUsed++;
            p.RaceId = nextRaceId++;
            HudRespawnOffer(p, levelId, new PacketWriter());
            return One(3014, new PacketWriter().Byte(1).Int(p.RaceId).Byte(0));
        }

        // Message_Level.OnLevelPVERespawnRcv -> RaceScene.ResetResultPVE: b lose type, i32 what comes back (hit points:
        // half of them for the little price, 0 = all for the more; time: the seed's respawnSeconds), i32 x2 the next
        // prices (each respawn doubles them); the diamonds go (2000). Too few diamonds: 10032.
        private List<Packet> LevelPVERespawn(Request r)
        {
            Player p = NeedPlayer(r);
            int loseType = r.Int("rebornType"), more = r.Int("littleOrMore");
            if (p.RaceId == 0 || p.RaceLevel != r.Int("levelCode") || p.RespawnCosts[more] < 0 || loseType < 1 || loseType > 2)
                throw new BadRequest();
            if (!Spend(p, 1002, p.RespawnCosts[more]))
                return One(3025, new PacketWriter().Byte(0).Int(10032));
            int back = loseType == 1 ? (more == 1 ? 0 : (int)(world.Seed.raceStats["hp"] / 2)) : world.Seed.respawnSeconds[more];
            p.RespawnCosts = new[] { p.RespawnCosts[0] * 2, p.RespawnCosts[1] * 2 };
            PacketWriter w = new PacketWriter().Byte(1).Byte(loseType).Int(back).Int(p.RespawnCosts[0]).Int(p.RespawnCosts[1]);
            return WithAssets(new Packet(3025, w), p);
        }

        // Message_Level.OnGVGRespawnRcv (3v3): the more price in diamonds, then i32 the next price.
        private List<Packet> GVGRespawn(Request r)
        {
            Player p = NeedPlayer(r);
            if (p.RespawnCosts[1] < 0)
                throw new BadRequest();
            if (!Spend(p, 1002, p.RespawnCosts[1]))
                return One(3034, new PacketWriter().Byte(0).Int(10032));
            p.RespawnCosts[1] *= 2;
            return WithAssets(new Packet(3034, new PacketWriter().Byte(1).Int(p.RespawnCosts[1])), p);
        }
    }

    public partial class Seed
    {
        // A level's respawn prices in diamonds [little, more]; the time a timeout's respawn gives back [little, more].
        public Dictionary<string, List<int>> levelRespawn { get; set; } = new Dictionary<string, List<int>>();
        public List<int> respawnSeconds { get; set; } = new List<int> { 10, 20 };
    }

    public partial class Player
    {
        // The running race's respawn prices [little, more]; -1: none offered.
        public int[] RespawnCosts = { -1, -1 };
    }
}
