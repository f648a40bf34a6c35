// The targets whose value UITargetInfo writes its own way (same ids as RaceTargetType).
public enum TargetType
{
    Completion_time = 1,
    Spawn_safe = 10,
    Defenseless_survive = 11
}
