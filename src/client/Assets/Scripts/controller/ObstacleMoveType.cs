// How an obstacle moves, the obstacle prefab table's move_type: 1 along a line, 2 round a circle (ObstacleModelBase).
public enum ObstacleMoveType
{
    /// <summary>
    /// None is 0, so Line is 1 and Cycle is 2, matching move_type.
    /// </summary>
    None,
    Line,
    Cycle
}
