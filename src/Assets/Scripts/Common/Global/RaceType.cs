// Levels are entered as PVE (Message_Level) and RaceScene judges and reports them as Level: the same race.
public enum RaceType
{
    PVE,
    Level = PVE,
    Endless,
    Ladder,
    PVP,
    ShowLevel,
    Treasure,
    GVG,
    Planet,
    QuestGoal
}
