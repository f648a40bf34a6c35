/*
 * OpenArena and Match are the shared steps each test chains: the first waits until the homeland
 * takes input and the arena shows its entry price of 100, the second sends the match and waits for
 * the rival's name. Later checks read the race info, sockets and server record that these steps
 * leave behind. The gold figures follow from the price and the 200 reward: 4900 after paying the
 * entry, 5100 after a win.
 */
using Xunit;

// The ladder (PVP) arena as a user plays it (GameSession): entry price and rules, the match over the server stand-in's
// TCP and UDP sockets against its seeded rival, and leaving.
public class PvpTests : GameSession
{
    /// <summary>
    /// Prefix of the arena view in Show()'s output; checks join it with a child path and end the
    /// text with a newline, so a value is matched whole and "price/txt: 100" cannot match a longer
    /// number.
    /// </summary>
    const string Pvp = "HomelandWin/hang/Cav_Pvp/";

    void OpenArena(string account)
    {
        EnterHomeland(account);
        // The button click is sent only once the homeland's event system is enabled.
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 600), "the homeland takes no input");
        Run("click btnPvp");
        Assert.True(RunUntil(() => Show().Contains(Pvp + "price/txt: 100\n"), 60), "no arena");
    }

    void Match()
    {
        Run("click btnMatch");
        // Waits up to 90 frames for the server's reply that names its seeded rival.
        Assert.True(RunUntil(() => Show().Contains(Pvp + "rival/txt: Hopper\n"), 90), "no rival");
    }

    [Fact]
    public void TheArenaShowsItsPriceRewardAndLadderRules()
    {
        OpenArena("demo");
        Assert.Contains(Pvp + "reward/txt: 200\n", Show());
        Run("click btnRule", "frames 2");
        Assert.Contains("Cav_PopRule/ladder/ruleTxt: 挑战级数达到", Show());
        Run("click Cav_PopRule/close", "frames 2");
        Assert.Contains("Cav_PopRule  (off-screen)", Show());
    }

    [Fact]
    public void AMatchPaysTheEntryMeetsTheRivalAndGoesToTheRace()
    {
        OpenArena("demo");
        Match();
        // Asset 1001 is the gold: it is checked on the server and on the top bar, so the 100 entry
        // is known to be charged on both sides.
        Assert.Equal(4900, ServerPlayer().Assets[1001]);
        Assert.Contains("btnGold/lbGold: 4900\n", Show());
        RaceInfo race = RaceManager.getInstance().raceInfo;
        Assert.Equal(RaceType.PVP, race.raceType);
        Assert.Equal(ServerPlayer().PvpRoom, race.pvpRoomId);
        Assert.True(BpUdpClient.GetInstance().IsConnected());
        Assert.True(RunUntil(() => GameManager.CurrState == GameStateType.GameFight, 120), "no race");
    }

    [Fact]
    public void TheRaceRunsAgainstTheRivalToTheResultAndBack()
    {
        OpenArena("demo");
        Match();
        RaceInfo race = RaceManager.getInstance().raceInfo;
        // 7002 then the server's start (7004): the countdown runs; the rival replays the player's moves (7005, 7011).
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start: " + race.raceState);
        Run("click btnStart");
        // Track 2 holds the rival's controller; its distance passing 10 shows the replayed moves
        // arrive.
        RacePlayerInfo rival = RaceScene.getInstance().GetPlayerControllerByTrackId(2).racePlayerInfo;
        Assert.True(RunUntil(() => rival.distance.GetValue() > 10, 300), "the rival does not run");
        Assert.True(RunUntil(() => race.isGotRaceResult, 1500), "no PVP result (7008)");
        Assert.True(race.isWin);
        Assert.True(RunUntil(() => Show().Contains("ScoreRwdParent/RewardItem(Clone)/_rewardTxt: x200\n"), 300), "no result screen");
        // 4900 after the entry plus the 200 reward shown on the result screen gives 5100.
        Assert.Equal(5100, ServerPlayer().Assets[1001]);
        Run("click winSecond/BackBtn");
        Assert.True(RunUntil(() => Show().Contains("btnGold/lbGold: 5100\n"), 600), "not back home");
    }

    [Fact]
    public void LeavingTheArenaClosesTheSocketAndTheUdpClient()
    {
        OpenArena("demo");
        Match();
        Assert.True(SocketClient.GetInstance().IsConnected());
        Run("click btnBack", "frames 2");
        Assert.Contains("HomelandWin/hang/Cav_Pvp  (off-screen)", Show());
        Assert.False(SocketClient.GetInstance().IsConnected());
        Assert.False(BpUdpClient.GetInstance().IsConnected());
        Run("frames 120");                      // past the 3 s after which a match found loads its race
        Assert.True(InHomeland(), "the race of the match given up loaded: " + GameManager.CurrState);
    }

    [Fact]
    public void WithoutTheEntryGoldNoMatchIsSent()
    {
        OpenArena("pvppoor");
        // This account's 50 gold is below the 100 price, so the click only shows the tip; no
        // socket opens and the server's gold is untouched.
        Run("click btnMatch", "frames 5");
        Assert.Contains("Cav_TipMessage/mainTxt: 金币不足", Show());
        Assert.Equal(50, ServerPlayer("pvppoor").Assets[1001]);
        Assert.False(SocketClient.GetInstance().IsConnected());
    }
}
