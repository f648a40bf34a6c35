// The race resources a skill or obstacle buff adds to (AddRaceResBuff, AddRaceResTimesBuff).
public enum RaceResourceType
{
    Gold,
    Score,
    Energy
}
