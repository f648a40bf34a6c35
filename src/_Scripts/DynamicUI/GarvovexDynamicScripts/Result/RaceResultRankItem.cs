/*
 * Shows one rank row: a name, plus either a formatted run time with the time icon or a
 * whole-number score with the score icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceResultRankItem : MonoBehaviour
{
    public Text NameText;

    public GameObject TimeIcon;
    public GameObject ScoreIcon;
    public Text ScoreValueText;


    /// <summary>
    /// Sets the icons from the current race type on enable; a later Init call overrides them with
    /// its own flag.
    /// </summary>
    void OnEnable()
    {
        var isTime = SingletonBase<RaceManager>.getInstance().raceInfo.isTimeRace;
        TimeIcon.Visible(isTime);
        ScoreIcon.Visible(!isTime);
    }
    public void Init(string name, bool isTime, float value)
    {
        NameText.text = name;
        TimeIcon.Visible(isTime);
        ScoreIcon.Visible(!isTime);
        ScoreValueText.text = GetScore(isTime, value);
    }

    public void SetContent(bool isMe)
    {
        RaceInfo info = SingletonBase<RaceManager>.getInstance().raceInfo;
        // The rival row always uses the first opponent, so racePlayerOppList must not be empty.
        RacePlayerInfo playerInfo = isMe ? SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo : SingletonBase<RaceManager>.getInstance().racePlayerOppList[0];
        Init(playerInfo.playerName, info.isTimeRace, info.isTimeRace ? playerInfo.runTime.GetValue() : playerInfo.curScore.GetValue());
    }

    public void SetRivalName()
    {
        RacePlayerInfo playerInfo = SingletonBase<RaceManager>.getInstance().racePlayerOppList[0];
        NameText.text = playerInfo.playerName;
    }

    string GetScore(bool isTime, float value)
    {
        // Scores use the format "0", which rounds to a whole number, e.g. 1234.6 shows as 1235.
        return isTime ? BpUtil.TimeToString(value) : value.ToString("0");
    }
}
