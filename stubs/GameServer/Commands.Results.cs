// Stands in for the game's server: the race result pages' commands (level replay 3014).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        partial void RegisterResults()
        {
            handlers[3014] = LevelRestart;
        }

        // The result page's replay (Message_Level.SendLevelRestartMessage): the level's stamina and a challenge again,
        // a new race of the same level; OnLevelRestartRcv reads ok, i32 raceId, b no new racer data (the last race's
        // racers are replayed), else i32 the error code (10035: not enough stamina).
        private List<Packet> LevelRestart(Request r)
        {
            Player p = NeedPlayer(r);
            int levelId = r.Int("levelId");
            LevelState ls;
            if (LevelChapterOf(levelId) == null || !p.Levels.TryGetValue(levelId, out ls) || !ls.Unlocked)
                throw new BadRequest();
            long now = World.NowMs(), remain;
            int stamina = world.Stamina(p, now, out remain);
            if (stamina < world.Seed.levelStamina)
                return One(3014, new PacketWriter().Byte(0).Int(10035));
            LevelSpendStamina(p, stamina - world.Seed.levelStamina, now);
            ls.ChallengesUsed++;
            p.RaceLevel = levelId;
            p.RaceId = nextRaceId++;
            return One(3014, new PacketWriter().Byte(1).Int(p.RaceId).Byte(0));
        }
    }
}
