// The quality frame of a reward (ResourceManager: a permanent skin is Q1, a timed one Q0).
public enum RewardQuality
{
    /// <summary>
    /// Values follow declaration order, 0 to 2; reordering changes them.
    /// </summary>
    Q0,
    Q1,
    Q2
}
