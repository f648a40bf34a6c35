/*
 * Opens the rank screen from the homeland of the seeded player "demo" and reads it back through
 * Show(), parsing its lines for row names and values. Every test starts at OpenRank, and Click
 * then switches a tab or scrolls and waits for the rank reply before anything is read. Server-side
 * changes are made under a lock on server.World before the homeland is entered, so the first rank
 * request already sees them.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

// The rank screen as a user plays it (GameSession): seeded players ranked by the server stand-in's scores.
public class RankTests : GameSession
{
    /// <summary>
    /// Path prefix of the list's rows; OpenRank takes the first RankItem(Clone) under it as the
    /// sign that the first page has arrived.
    /// </summary>
    const string Rows = "Cav_RankNew/Items/content/";

    void OpenRank()
    {
        // The friendship is made before login, so the friends tab later holds exactly two rows:
        // the player and this friend.
        lock (server.World)
            server.World.MakeFriends(ServerPlayer(), ServerPlayer("rank-c"));
        EnterHomeland("demo");
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 600), "the homeland takes no input");
        Run("click btnRank");
        Assert.True(RunUntil(() => Show().Contains(Rows + "RankItem(Clone)"), 60), "no rank list");
    }

    void Click(string path)
    {
        Run("click " + path);
        // Message_Rank.waitRcv is cleared once the reply is handled; the two extra frames let the
        // list redraw before RowNames reads it.
        Assert.True(RunUntil(() => !Message_Rank.waitRcv, 60), "no rank reply");
        Run("frames 2");
    }

    // The names of the rows in view, top to bottom.
    List<string> RowNames()
    {
        List<string> names = new List<string>();
        // Both name objects count (nameSelfGo on the player's own row, nameOtherGo on the rest),
        // and the optional #n suffix covers repeated paths. For example,
        // "RankItem(Clone)/nameOtherGo/nameTxt#2: Hop Star" yields "Hop Star"; the capture stops
        // at the line end because . does not match a newline.
        foreach (Match m in Regex.Matches(Show(), @"RankItem\(Clone\)/name(?:Self|Other)Go/nameTxt(?:#\d+)?: (.*)"))
            names.Add(m.Groups[1].Value);
        return names;
    }

    [Fact]
    public void TheTabsShowEachRankingInOrderWithTheOwnRow()
    {
        OpenRank();
        Assert.Equal(new[] { "Bolt Bunny", "Hop Star", "Dash Ears", "Clover Run" }, RowNames().GetRange(0, 4));
        Assert.Contains("classicPoint/score: 9800", Show());

        // Combo: the player has none, so the own row comes last with the code's "no rank yet" words.
        Click("tabRight/tab1");
        Assert.Contains("tabRight/active1/txt: 平时-最高连击榜", Show());
        Assert.Contains("comboPerfect/pointBg/point: 88", Show());
        Click("me");
        List<string> names = RowNames();
        Assert.Equal("Demo", names[names.Count - 1]);
        Assert.Contains("noRank/tip/txt: 远方的兔子们", Show());

        // Friends: the player and its friend.
        Click("tabTop/tab1");
        Assert.Equal(new[] { "Dash Ears", "Demo" }, RowNames());
        Assert.Contains("tabTop/active1/txt: 好友榜", Show());
    }

    // Race points (the 3v3 points): each row with its name, points and division (MultiplayerDivisionItem's stars).
    [Fact]
    public void TheRacePointTabShowsEachRowsDivision()
    {
        OpenRank();
        Click("tabRight/tab3");
        Assert.Equal(new[] { "Bolt Bunny", "Hop Star", "Demo", "Dash Ears" }, RowNames().GetRange(0, 4));
        Assert.Contains("nameSelfGo/nameTxt: Demo\n", Show());
        Assert.Contains("racePoint/point#3: 150\n", Show());
        Assert.Contains("racePoint/division/m_name#3: 白银\n", Show());
    }

    [Fact]
    public void MeScrollsToTheOwnRow()
    {
        OpenRank();
        Assert.DoesNotContain("Demo", RowNames());
        Click("me");
        Assert.Contains("Demo", RowNames());
        Assert.DoesNotContain("Bolt Bunny", RowNames());
        // The own rank sits in rankOtherTxt with an optional #n suffix; the trailing \n pins it to
        // exactly 6, not 60 or 61.
        Assert.Matches(@"RankItem\(Clone\)/rankOtherTxt(#\d+)?: 6\n", Show());
    }

    [Fact]
    public void ABetterScoreMovesThePlayerUp()
    {
        lock (server.World)
        {
            server.World.RankScores(ServerPlayer());
            ServerPlayer().EndlessScore = 8000;
        }
        OpenRank();
        Assert.Equal(new[] { "Bolt Bunny", "Demo", "Hop Star" }, RowNames().GetRange(0, 3));
        Assert.Contains("nameSelfGo/nameTxt: Demo", Show());
    }

    [Fact]
    public void ARowsIconOpensThatPlayersProfile()
    {
        OpenRank();
        Run("click RankItem(Clone)/playerIcon/iconResponse#1");
        Assert.True(RunUntil(() => Show().Contains("Cav_PlayerDetail/roleName: Bolt Bunny\n"), 60), "no profile of the first row");
    }
}
